// Stand-in for UnityEngine.RectTransform (Unity engine): anchors, pivot and size over the parent rect.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The pivot has no public setter in this stub, so it stays at the centre unless CopyRect
        /// copies another one in, whereas Unity's RectTransform.pivot can be set.
        /// </summary>
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        private Rect ParentRect => _parent is RectTransform p ? p.rect : Rect.zero;

        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 a = new Vector2(Mathf.LerpUnclamped(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.LerpUnclamped(_anchorMin.y, _anchorMax.y, _pivot.y));
                return pr.min + Vector2.Scale(pr.size, a);
            }
        }

        public Vector2 anchorMin { get => _anchorMin; set => KeepPosition(() => _anchorMin = value); }
        public Vector2 anchorMax { get => _anchorMax; set => KeepPosition(() => _anchorMax = value); }
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }

        public Vector2 anchoredPosition
        {
            get => (Vector2)_localPosition - AnchorReference;
            set
            {
                Vector2 p = AnchorReference + value;
                localPosition = new Vector3(p.x, p.y, _localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentRect.size, _anchorMax - _anchorMin) + _sizeDelta;
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
            set
            {
                Vector2 d = value - offsetMin;
                _sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
            set
            {
                Vector2 d = value - offsetMax;
                _sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, _pivot);
            }
        }

        private void KeepPosition(Action change)
        {
            Vector2 a = anchoredPosition;
            change();
            anchoredPosition = a;
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 s = _sizeDelta;
            s[i] = size - ParentRect.size[i] * (_anchorMax[i] - _anchorMin[i]);
            _sizeDelta = s;
        }

        /// <summary>
        /// A null array or one shorter than four throws here, whereas Unity logs an error and
        /// returns without filling anything.
        /// </summary>
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        internal void CopyRect(RectTransform o)
        {
            _anchorMin = o._anchorMin;
            _anchorMax = o._anchorMax;
            _pivot = o._pivot;
            _sizeDelta = o._sizeDelta;
        }
    }
}
