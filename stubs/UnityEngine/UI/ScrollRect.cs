// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): normalized scroll positions in [0, 1]; setting one moves the content
// across the part of it that does not fit the viewport, updates the scrollbar and fires onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private RectTransform _content;
        private RectTransform _viewport;
        [SerializeField] private bool _vertical = true;
        private Scrollbar _horizontalScrollbar;
        private Scrollbar _verticalScrollbar;
        [SerializeField] private ScrollRectEvent _onValueChanged = new ScrollRectEvent();
        private Vector2 _normalizedPosition = new Vector2(0f, 1f);

        public RectTransform content
        {
            get { return _content; }
            set { _content = value; }
        }

        public bool vertical
        {
            get { return _vertical; }
            set { _vertical = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { SetNormalizedPosition(value, 1); }
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            value = Mathf.Clamp01(value);
            if (_normalizedPosition[axis] == value)
            {
                return;
            }
            _normalizedPosition[axis] = value;
            var view = _viewport != null ? _viewport : transform as RectTransform;
            if (_content != null && view != null)
            {
                var hidden = _content.rect.size[axis] - view.rect.size[axis];
                if (hidden > 0f)
                {
                    var position = _content.anchoredPosition;
                    position[axis] = axis == 0 ? -value * hidden : (1f - value) * hidden;
                    _content.anchoredPosition = position;
                }
            }
            var bar = axis == 0 ? _horizontalScrollbar : _verticalScrollbar;
            if (bar != null)
            {
                bar.SetValueWithoutNotify(value);
            }
            // In this stub the event fires at once from the setter, unlike Unity, which checks for
            // movement in LateUpdate and fires onValueChanged there.
            _onValueChanged.Invoke(_normalizedPosition);
        }
    }
}
