/*
 * Subscribes to the "Day" observer and shows its GameObject only at night; subclasses override
 * IsDayOnUpdate to react differently.
 */
using Observer;
using Observer.Interfaces;
using UnityEngine;
using Zenject;

namespace Other
{
    public class NightLight : MonoBehaviour
    {
        [Inject] private ObserverManager _observerManager;

        private IObserverLite<Enums.DayState> _isDay;


        /// <summary>
        /// Without injection nothing is subscribed. Otherwise the current value is applied at once,
        /// so the object starts in the right state, and the handler keeps firing on later changes
        /// even while the object is inactive.
        /// </summary>
        private void Start()
        {
            if (_observerManager == null)
            {
                return;
            }

            _isDay = _observerManager.GetObserver<Enums.DayState>("Day");
            _isDay.Update += IsDayOnUpdate;
            IsDayOnUpdate(_isDay.Value);
        }


        protected virtual void IsDayOnUpdate(Enums.DayState state)
        {
            gameObject.SetActive(state == Enums.DayState.Night);
        }


        /// <summary>
        /// Unsubscribes so the observer stops calling a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            if (_isDay != null)
            {
                _isDay.Update -= IsDayOnUpdate;
            }
        }
    }
}
