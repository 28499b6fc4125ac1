/*
 * Plays the Animator's Show trigger when a quest whose uid is in the serialized list starts,
 * reading quest starts from the QuestStartUid observer. It replays the trigger each time the
 * object is re-enabled, as long as the last started quest matched.
 */
using System.Linq;
using Installers;
using Observer;
using Observer.Interfaces;
using UnityEngine;
using Zenject;

namespace Survival.UIController
{
    [RequireComponent(typeof(Animator))]
    public class AnimatorShow : MonoBehaviour
    {
        private Animator _animator;
        [SerializeField]
        private string[] Uids;
        [Inject]
        private ObserverManager _observerManager;
        private IObserverLite<string> _state;
        private bool _show;
        private void Start()
        {
            _animator = GetComponent<Animator>();
            _state = _observerManager.GetObserver<string>("QuestStartUid");
            _state.Update += StateOnUpdate;
        }
        private void StateOnUpdate(string questUid)
        {
            // A later quest that is not in the list clears the flag, so re-enabling no longer
            // replays the animation.
            if(Uids.Any(f => f == questUid))
            {
                _show = true;
                _animator.SetTrigger("Show");
            }
            else
            {
                _show = false;
            }
        }

        private void OnEnable()
        {
            if (_show)
            {
                _animator.SetTrigger("Show");
            }
        }

        private void OnDestroy()
        {
            // Start may not have run if the object was never enabled, in which case _state is
            // still null.
            if (_state != null)
            {
                _state.Update -= StateOnUpdate;
            }
        }
    }
}
