/*
 * Handle for one crab as seen by enemy management. Initialiaze must be called first; it stores the
 * object, the cloned model and a new CrabBrain. Pause, Resume and Destroy forward to the brain.
 * DoDamage forwards the damage, and on a killing hit turns the body into a drop container, then
 * fires the destroy and experience signals.
 */
using Acme.Analytics;
using DropContainers;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Crab
{
    public class CrabManager : IEnemyManager
    {
        [Inject] private AnalyticsManager _analytics;
        private EnemyModel _model;
        private GameObject _obj;
        private DropContainerComponent _dropContainer;
        private IEnemyController _brain;
        [Inject] protected readonly AddExpirience _addExpirience;
        [Inject] private EnemyDestroy _enemyDestroy;        

        public string GetUid
        {
            // Appending the object's instance ID makes the id differ between crabs built from the
            // same model.
            get { return GetTruncateUid + _obj.GetInstanceID(); }

        }
        public string GetTruncateUid
        {
            get { return _model.Uid; }

        }

        public EnemyModel GetModel
        {
            get { return _model; }

        }
        public GameObject GetObject
        {
            get { return _obj; }

        }

        public void Pause()
        {
            _brain.Pause = true;
        }

        public void Resume()
        {
            _brain.Pause = false;
        }

        public void Destroy()
        {
            _brain.Destroy();
        }

        public void Initialiaze(GameObject obj, EnemyModel model)
        {
            _obj = obj;
            // The brain and the getters use the clone, not the model passed in.
            _model = model.Clone();
            _brain = new CrabBrain(obj, _model);
            _dropContainer = obj.GetComponent<DropContainerComponent>();
        }

        public void StartEnemy()
        {
            _analytics.Event("fight.start");
        }

        public void DoDamage(float damage)
        {
            if (_brain.Damage(damage))
            {
                OnDie();
            }
        }

        private void OnDie()
        {
            MakeDropContainer();
            _addExpirience.Fire(GetModel.Exp);
        }

        private void MakeDropContainer()
        {
            _dropContainer.enabled = true;
            // The new layer is one that Bullet's sphere cast also stops on.
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            Transform collider_target = _obj.transform.Find("MoveCollider");
            if (collider_target != null)
            {
                collider_target.GetComponent<CapsuleCollider>().enabled = false;
            }

            // Disabling the CharacterController also halts the Mover, which skips movement while
            // the controller is disabled.
            CharacterController character = _obj.GetComponent<CharacterController>();
            if (character != null)
            {
                character.enabled = false;
            }

            // The destroy signal goes out before OnDie grants experience.
            _enemyDestroy.Fire(this);
        }
    }
}
