/*
 * Lets a scene object announce itself over the interaction signal and run UnityEvents set in the
 * inspector as it advances through numbered steps. Zenject injects the two signals before Start.
 * Start either activates the object at once or listens for an enable signal that carries its Uid.
 * Activation fires IWasBorn and runs the step 0 event, entering the trigger fires CameToArea, and
 * destruction fires IDestroyed. Callers arm the step counter with ClearRepeats and
 * AddRepeatsInSteps, then call IncStep once for each repeat.
 */
using System;
using System.Collections.Generic;
using InteractionObjects.Model;
using Zenject;
using UnityEngine;
using UnityEngine.Events;

namespace InteractionObjects
{ 
    public class InteractionObjectComponent : MonoBehaviour
    {
        public string Uid;
        public Transform MarkerPosition;
        [SerializeField] private bool _enableOnStart;
        [Header("Шаг 0 - при старте")]
        [SerializeField] private List<Events> _events;
        
        /// <summary>
        /// Index into _repeatsInSteps. It advances once the current entry's remaining repeats reach
        /// zero.
        /// </summary>
        private int _step;
        private List<int> _repeatsInSteps;
        
        
        private InteractionObjectsInstaller.InteractionSignal _interactionSignal;
        private InteractionObjectsInstaller.InteractionEnable _interactionEnable;
        private bool _isListen;

        [Inject]
        private void Initialize(InteractionObjectsInstaller.InteractionEnable interactionEnable,
            InteractionObjectsInstaller.InteractionSignal interactionSignal)
        {
            _interactionSignal = interactionSignal;
            _interactionEnable = interactionEnable;
        }
        
        void Start()
        {
            // The _isListen flag lets OnDestroy unsubscribe only a handler that was actually
            // added.
            if (_enableOnStart)
                Born();
            else
            {
                if (!_isListen)
                    _interactionEnable.Listen(OnEnableComponent);
                _isListen = true;
            }
        }

        private void Born()
        {
            D.Plain($"родился {gameObject.name}").Red.Bold.Log();
            SendSignal(InteractionAction.IWasBorn);
            DoEvent(0);
        }

        private void OnEnableComponent(string uid)
        {
            // Every component hears every enable signal, so only a matching Uid activates this
            // one.
            if(uid != Uid) return;
            Born();
        }

        void OnTriggerEnter(Collider other)
        {
            SendSignal(InteractionAction.CameToArea);
        }

        private void SendSignal(InteractionAction action)
        {
            _interactionSignal.Fire(this, action);
        }

        /// <summary>
        /// Resets to step 0 and empties the repeat list. It must run before AddRepeatsInSteps,
        /// which adds to the list without creating it.
        /// </summary>
        public void ClearRepeats()
        {
            _step = 0;
            if (_repeatsInSteps == null) _repeatsInSteps = new List<int>();
            else _repeatsInSteps.Clear();
        }

        public void AddRepeatsInSteps(int repeats)
        {
            _repeatsInSteps.Add(repeats);
        }

        /// <summary>
        /// Fires the event for the next step first, then spends one repeat of the current step.
        /// Example with repeats [2, 1]: the first call fires step 1 and leaves 1 repeat, the second
        /// fires step 1 again and moves to step 1, the third fires step 2 and moves to step 2, and
        /// later calls fire step 3 and return at the range check.
        /// </summary>
        public void IncStep()
        {
            DoEvent(_step + 1);
            if(_step < 0 || _step >= _repeatsInSteps.Count) return;
            if(_repeatsInSteps == null) ClearRepeats();
            _repeatsInSteps[_step]--;

            if (_repeatsInSteps[_step] <= 0)
            {
                _step++;
            }
        }

        public int GetStep()
        {
            return _step;
        }

        private void DoEvent(int step)
        {
            if (_events == null || _events.Count == 0) return;

            // Only the first entry whose Step matches runs, and a step without an entry does
            // nothing.
            var findByStep = _events.Find(x => x.Step == step);
            
            if (findByStep == null) return;
            findByStep.Event.Invoke();
        }


        public void Destroy()
        {
            Destroy(this);
        }

        void OnDestroy()
        {
            if (_isListen)
                _interactionEnable.Unlisten(OnEnableComponent);
            _isListen = false;
            SendSignal(InteractionAction.IDestroyed);
        }
        
        [Serializable]
        private class Events
        {
            public int Step;
            public UnityEvent Event;
        }
    }
}
