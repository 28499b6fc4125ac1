/*
 * Panel view that holds the map touchpad and the home and settings buttons, and moves the map
 * camera it borrows from the scene's map window view. The touchpad Listen overload must run first
 * because it looks the camera up. MoveCamera, SetCameraPosition and MoveToCameraPosition do
 * nothing until the camera is found, while GetCameraX and GetCameraY read it directly.
 */
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapPanelView : AbstractPanel
    {
        [SerializeField] private UITouchpad _touchpad;
        
        [Header("Кнопочки")] 
        [SerializeField] private UISimpleButton _homeButton;
        [SerializeField] private UISimpleButton _settings;

        private Camera _camera;
        
        
        public void Listen(System.Action<float> onMoveX, System.Action<float> onMoveY)
        {
            var mapWindow = FindObjectOfType<Survival.GlobalMap.MapView.MapWindowView.MapWindowView>();
            if (mapWindow != null)
            {
                _camera = mapWindow.GetCamera();
            }
            
            _touchpad.SetSence(0.1F);
            _touchpad.Listen(onMoveX, onMoveY);
        }

        public void Listen(System.Action onClose, System.Action onSettings)
        {
            _homeButton.Listen(onClose);
            _settings.Listen(onSettings);
        }

        public override void Unlisten() {}

        /// <summary>
        /// Releases the touchpad and both buttons; the Unlisten override is empty, so this is the
        /// only place that input is dropped.
        /// </summary>
        public void UnlistenOnClose()
        {
            _touchpad.Unlisten();            
            _homeButton.Unlisten();
            _settings.Unlisten();
        }

        /// <summary>
        /// Offsets the camera relative to its current position, keeping its depth.
        /// </summary>
        public void MoveCamera(float x, float y)
        {
            if (_camera == null) return;
            
            _camera.transform.position = new Vector3(
                _camera.transform.position.x + x,
                _camera.transform.position.y + y,
                _camera.transform.position.z);
        }

        /// <summary>
        /// Places the camera at absolute x and y, keeping its depth; the manager uses this to snap
        /// to a pan bound.
        /// </summary>
        public void SetCameraPosition(float x, float y)
        {
            if (_camera == null) return;
            
            _camera.transform.position = new Vector3(
                x,
                y,
                _camera.transform.position.z);
        }

        public void MoveToCameraPosition(Vector3 point)
        {
            MoveToCameraPosition(point.x, point.y);
        }

        /// <summary>
        /// Tweens the camera to (x, y) over 0.75 seconds with DOTween and keeps its z; the Vector3
        /// overload drops the point's z.
        /// </summary>
        public void MoveToCameraPosition(float x, float y)
        {
            if (_camera == null) return;
            
            _camera.transform.DOMove(new Vector3(
                x,
                y,
                _camera.transform.position.z), 0.75F);
        }

        public float GetCameraX()
        {
            return _camera.transform.position.x;
        }
        
        public float GetCameraY()
        {
            return _camera.transform.position.y;
        }
        
    }
}
