/*
 * Switches between one chosen camera and the cameras that were active when the controller was
 * built: enabling the chosen camera disables the saved ones, and disabling it re-enables them. The
 * saved set is captured once, in the constructor, so cameras created later are never toggled by
 * this controller.
 */
using UnityEngine;


namespace Survival.PhotoMode.Camera
{
    public class CameraOnOffController
    {
        private UnityEngine.Camera _camera;
        /// <summary>
        /// Snapshot of scene cameras taken by RefreshCameras; it can include _camera itself.
        /// </summary>
        private UnityEngine.Camera[] _savedCameras;

        public CameraOnOffController(UnityEngine.Camera сamera)
        {
            _camera = сamera;
            RefreshCameras();
        }

        public void Show(bool show)
        {
            if(show)
                EnableCamera();
            else 
                DisableCamera();
        }

        public void DisableCamera()
        {
            ChangeCameraEnabled(false);
        }

        public void EnableCamera()
        {
            ChangeCameraEnabled(true);
        }

        private void RefreshCameras()
        {
            _savedCameras = GameObject.FindObjectsOfType<UnityEngine.Camera>();
        }

        private void ChangeCameraEnabled(bool enable)
        {
            // The saved cameras always get the opposite of the requested state, e.g. Show(true)
            // turns them all off.
            ChangeEnable(_savedCameras, !enable);
            // Set after the bulk toggle because the saved array may contain this same camera; in
            // the other order it would end up in the opposite state.
            _camera.enabled = enable;
        }

        private static void ChangeEnable(UnityEngine.Camera[] cameras, bool enable)
        {
            if (cameras == null)
                return;
            
            foreach(var camera in cameras)
                camera.enabled = enable;
        }
    }
}
