/*
 * Per-enemy object that ties a spawned object to its model and brain. Initialiaze must run first:
 * it chooses a brain, finds components and sets up the marker, after which StartEnemy announces
 * the enemy. Damage goes to the brain, and a killing blow turns the body into a drop container,
 * fires the destroy signal and grants experience.
 */
using DropContainers;
using Survival.Ai.Components;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Spider {
    public class EnemyManager : IEnemyManager, IDestroy {
        [Inject] private Acme.Analytics.AnalyticsManager _analytics;
        private EnemyModel _model;
        private GameObject _obj;
        private DropContainerComponent _dropContainer;
        private EnemyMarker _enemyMarker;
        private IEnemyController _brain;

        [Inject] protected readonly AddExpirience _addExpirience;

        [Inject] private EnemyCreate _enemyCreate;
        [Inject] private EnemyDestroy _enemyDestroy;

        /// <summary>
        /// Appending the object's instance ID keeps ids distinct for several enemies that share one
        /// model Uid.
        /// </summary>
        public string GetUid => GetTruncateUid + _obj.GetInstanceID();
        public string GetTruncateUid => _model.Uid;
        public EnemyModel GetModel => _model;


        public GameObject GetObject => _obj;


        public void Pause() {
            _brain.Pause = true;
        }

        public void Resume() {
            _brain.Pause = false;
        }

        public void Destroy() {
            _brain.Destroy();
            _enemyMarker.DestroyMarker();
        }

        public void Initialiaze(GameObject obj, EnemyModel model) {
            _obj = obj;
            // The clone is handed to the brain and the marker, while the brain choice reads the
            // passed model's Index.Uid.
            _model = model.Clone();
            if (model.Index.Uid == "SpittingSpider") {
                _brain = new SpittingSpiderBrain(_obj, _model);
            } else {
                _brain = new SpiderBrain(_obj, _model);
            }


            _dropContainer = _obj.GetComponent<DropContainerComponent>();
            _enemyMarker = _obj.GetComponent<EnemyMarker>();
            // A missing marker is logged and added at runtime, so later marker calls have a
            // target.
            if (_enemyMarker == null) {
                Debug.LogErrorFormat("[{0}] can't find {1} in prefab {2}", GetType(), typeof(EnemyMarker),
                    _obj.name);
                _obj.AddComponent<EnemyMarker>();
                _enemyMarker = _obj.GetComponent<EnemyMarker>();
            }

            _enemyMarker.Initialize(_model.Uid, _model.MarkerIcon);
        }

        public void StartEnemy() {
            _analytics.Event("fight.start");
            _enemyCreate.Fire(this);
        }


        public void DoDamage(float damage) {
            if (_brain.Damage(damage)) {
                OnDie();
            }
        }

        private void OnDie() {
            // The destroy signal fires inside MakeDropContainer, before the marker is removed and
            // experience is granted.
            MakeDropContainer();
            _enemyMarker.DestroyMarker();
            _addExpirience.Fire(GetModel.Exp);
        }

        private void MakeDropContainer() {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            // Both movement colliders are disabled; each is optional and skipped when absent.
            var move = _obj.transform.Find("MoveCollider");
            if (move != null) {
                move.GetComponent<CapsuleCollider>().enabled = false;
            }

            var controller = _obj.GetComponent<CharacterController>();
            if (controller != null) {
                controller.enabled = false;
            }

            _enemyDestroy.Fire(this);
        }
    }
}
