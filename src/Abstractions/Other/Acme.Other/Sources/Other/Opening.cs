/*
 * Shows an opening overlay for _waitTime seconds, then hides it and runs a callback. Run fires
 * ScreenState.Opening, reparents the overlay under the HUD, activates it and starts a coroutine.
 * The coroutine locks input for the same duration, waits, and calls Stop. Stop deactivates the
 * object, invokes the callback and fires ScreenState.None. Start deactivates the object, so it
 * stays hidden until Run.
 */
using System;
using System.Collections;
using Acme.Gui;
using UnityEngine;
using Zenject;
using Survival.Signals;
using Survival.Windows;

namespace Other
{
    public class Opening : MonoBehaviour
    {
        [SerializeField] private float _waitTime;

        [Inject] private readonly LockInput _lockInput;
        [Inject] private readonly ScreenStateChange _stateChange;
        private Action _action;

        private void Start()
        {
            gameObject.SetActive(false);
        }

        public void Run(Action endAction)
        {
            _stateChange.Fire(ScreenState.Opening);
            SetCurrentCanvas();
            // Reset after reparenting, because SetParent keeps the world transform and so changes
            // local scale and position.
            transform.localScale = new Vector3(1, 1, 1);
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(true);
            _action = endAction;
            StartCoroutine(WaitOpening());
        }

        private IEnumerator WaitOpening()
        {
            _lockInput.Fire(_waitTime);
            yield return new WaitForSeconds(_waitTime);
            Stop();
        }

        public void Stop()
        {
            // Deactivating the object also stops its coroutines, so a direct Stop call keeps
            // WaitOpening from calling Stop a second time.
            gameObject.SetActive(false);
            _action?.Invoke();
            _stateChange.Fire(ScreenState.None);
        }

        private void SetCurrentCanvas()
        {
            var hudInterface = FindObjectOfType<UIHudInterface>();
            var hudController = FindObjectOfType<UIHudController>();
            var hud = FindObjectOfType<Survival.Views.HudPanelView>();
            // The HUD controller is the parent only when a HudPanelView also exists; otherwise the
            // HUD interface is used.
            if (hudController && hud)
            {
                transform.SetParent(hudController.transform);
            }
            else
            {
                transform.SetParent(hudInterface.transform);
            }
            transform.SetAsLastSibling();
        }
    }
}
