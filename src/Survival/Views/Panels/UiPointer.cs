using UnityEngine;

namespace Survival.Views.Panels
{
    // Where the HUD points from and to: the centre of the screen, and world points projected onto the screen
    // through the main camera (HUD markers, the navigator arrow).
    public class UiPointer
    {
        private Camera _camera;

        public Vector3 UiPosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            if (_camera == null)
            {
                _camera = Camera.main;
            }

            return _camera != null ? _camera.WorldToScreenPoint(world) : UiPosition;
        }

        public static Vector3 ClampVector(Vector3 value, Vector3 min, Vector3 max)
        {
            return new Vector3(Mathf.Clamp(value.x, min.x, max.x), Mathf.Clamp(value.y, min.y, max.y), value.z);
        }
    }
}
