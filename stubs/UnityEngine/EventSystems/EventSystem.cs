// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): the current event system, UI raycasts over the enabled
// Graphics (screen rects of their RectTransforms) and the selected object. Headless, `current` makes one when the scene has none.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return _current;
            }
            set { _current = value; }
        }

        protected virtual void OnEnable()
        {
            if (_current == null)
            {
                _current = this;
            }
        }

        protected virtual void OnDisable()
        {
            if (_current == this)
            {
                _current = null;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var graphic in Graphic.HitAt(eventData.position))
            {
                raycastResults.Add(new RaycastResult
                {
                    gameObject = graphic.gameObject,
                    depth = graphic.depth,
                    sortingOrder = graphic.canvas != null ? graphic.canvas.sortingOrder : 0,
                    index = raycastResults.Count,
                    screenPosition = eventData.position,
                    worldPosition = graphic.transform.position
                });
            }
        }
    }
}
