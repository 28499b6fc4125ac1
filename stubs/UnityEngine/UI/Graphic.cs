// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI): colour, raycast target and material of a UI element.
// Enabled graphics are kept in a list, which EventSystem.RaycastAll tests against the screen rect of each RectTransform.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static readonly List<Graphic> _enabledGraphics = new List<Graphic>();

        [SerializeField] private Color _color = Color.white;
        [SerializeField] private bool _raycastTarget = true;
        private Material _material;
        private int _depth = -1;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return _raycastTarget; }
            set { _raycastTarget = value; }
        }

        public virtual Material material
        {
            get { return _material; }
            set { _material = value; }
        }

        public int depth
        {
            get { return _depth; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        /// <summary>
        /// The alpha is written into color at once, and duration and ignoreTimeScale are ignored in
        /// this stub, unlike Unity, which tweens the CanvasRenderer alpha over the duration and
        /// leaves color unchanged.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            color = new Color(_color.r, _color.g, _color.b, alpha);
        }

        protected virtual void OnEnable()
        {
            if (!_enabledGraphics.Contains(this))
            {
                _enabledGraphics.Add(this);
            }
        }

        protected virtual void OnDisable()
        {
            _enabledGraphics.Remove(this);
        }

        protected virtual void OnDestroy()
        {
            _enabledGraphics.Remove(this);
        }

        /// <summary>
        /// eventCamera is ignored in this stub, and the point is compared with the world corners as
        /// if they were screen coordinates, unlike Unity, whose raycaster maps the point through
        /// the event camera before testing the rect.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled || !_raycastTarget)
            {
                return false;
            }
            var rt = rectTransform;
            if (rt == null)
            {
                return false;
            }
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            if (sp.x < corners[0].x || sp.x > corners[2].x || sp.y < corners[0].y || sp.y > corners[2].y)
            {
                return false;
            }
            foreach (var group in GetComponentsInParent<CanvasGroup>())
            {
                if (group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
                if (group.ignoreParentGroups)
                {
                    break;
                }
            }
            return true;
        }

        internal static List<Graphic> HitAt(Vector2 screenPoint)
        {
            var hits = new List<Graphic>();
            foreach (var graphic in _enabledGraphics.ToArray())
            {
                if (graphic != null && graphic.Raycast(screenPoint, null))
                {
                    hits.Add(graphic);
                }
            }
            var paths = new Dictionary<Graphic, List<int>>();
            foreach (var graphic in hits)
            {
                paths[graphic] = DrawPath(graphic);
            }
            hits.Sort((a, b) =>
            {
                var orderA = a.canvas != null ? a.canvas.sortingOrder : 0;
                var orderB = b.canvas != null ? b.canvas.sortingOrder : 0;
                return orderA != orderB ? orderB.CompareTo(orderA) : -Compare(paths[a], paths[b]);
            });
            for (var i = 0; i < hits.Count; i++)
            {
                hits[i]._depth = hits.Count - 1 - i;
            }
            return hits;
        }

        private static List<int> DrawPath(Graphic graphic)
        {
            var path = new List<int>();
            for (var t = graphic.transform; t != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex());
            }
            return path;
        }

        private static int Compare(List<int> a, List<int> b)
        {
            for (var i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            return a.Count.CompareTo(b.Count);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
