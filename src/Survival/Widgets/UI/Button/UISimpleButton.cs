using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    // A button of the interface: a tap on it runs the handler that its view registered with Listen.
    // It takes the tap itself (pointer click), and respects a Button's interactable on the same object.
    public class UISimpleButton : MonoBehaviour, IPointerClickHandler
    {
        private const float PressTime = 0.5f;

        private static float _pressedAt = -1000f;

        [SerializeField] private GameObject _selection;

        private Action _onClick;
        private Action<int> _onClickIndex;
        private Action<string> _onClickUid;
        private int _index;
        private string _uid;

        // A button was tapped a moment ago (world taps under the interface ignore themselves then).
        public static bool IsPressed => Time.realtimeSinceStartup - _pressedAt < PressTime;

        public void Listen(Action onClick)
        {
            _onClick = onClick;
        }

        public void Listen(Action<int> onClick, int index)
        {
            _onClickIndex = onClick;
            _index = index;
        }

        public void Listen(Action<string> onClick, string uid)
        {
            _onClickUid = onClick;
            _uid = uid;
        }

        public void Unlisten()
        {
            _onClick = null;
            _onClickIndex = null;
            _onClickUid = null;
        }

        public virtual void ShowSelect(bool select)
        {
            if (_selection != null)
            {
                _selection.SetActive(select);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            var selectable = GetComponent<Selectable>();
            if (selectable != null && !selectable.IsInteractable())
            {
                return;
            }

            _pressedAt = Time.realtimeSinceStartup;
            Click();
        }

        protected virtual void Click()
        {
            var onClick = _onClick;
            var onClickIndex = _onClickIndex;
            var onClickUid = _onClickUid;
            var index = _index;
            var uid = _uid;
            onClick?.Invoke();
            onClickIndex?.Invoke(index);
            onClickUid?.Invoke(uid);
        }
    }
}
