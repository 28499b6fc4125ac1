// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity engine): one pointer's state (positions, targets, raycasts) during an event.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps few of Unity's members; pointerPress, pointerDrag, clickCount and the current raycast
    /// are absent.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            button = InputButton.Left;
            hovered = new List<GameObject>();
        }

        public GameObject pointerEnter { get; set; }
        public List<GameObject> hovered;
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
    }
}
