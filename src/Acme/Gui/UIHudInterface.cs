using UnityEngine;

namespace Acme.Gui
{
    // The canvas of the windows: the window views are made under it (UiInterfaceFactory).
    [RequireComponent(typeof(RectTransform))]
    public class UIHudInterface : MonoBehaviour
    {
        public const float ReferenceWidth = 1920f;

        // The width of the canvas in its own units.
        public static float Width = ReferenceWidth;

        private void Awake()
        {
            var rect = transform as RectTransform;
            if (rect != null && rect.rect.width > 0f)
            {
                Width = rect.rect.width;
            }
        }
    }
}
