/*
 * Applies a shared CameraData to this camera rig each frame, after other updates have run. It sets
 * the projection mode, the rotation and position of the center transform, and the camera's local z
 * offset. Until Listen supplies data, or while no center is assigned, LateUpdate does nothing.
 * Rotation, center and shoulder are each applied only when their flag in the data is set.
 */
using UnityEngine;


namespace Survival.PhotoMode.Camera
{
    public class CameraView : MonoBehaviour
    {
        private CameraData _cameraData;
        private UnityEngine.Camera _camera;

        [SerializeField] private Transform _center;
        /// <summary>
        /// Replaces only local z and keeps x and y, e.g. -5 places the camera 5 units along the
        /// negative local z axis of its parent.
        /// </summary>
        private float Shoulder { set { transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value); } }
        private Vector3 Center { set { _center.position = value; } }

        private void Awake()
        {
            _camera = gameObject.GetComponent<UnityEngine.Camera>();
            if (_camera == null) 
                Debug.LogErrorFormat("[{0}] _camera == null", GetType());
        }

        public void Listen(CameraData cameraData)
        {
            _cameraData = cameraData;
        }

        private void LateUpdate()
        {
            // Projection is read from the data every frame, while the other three values are gated
            // by their flags.
            if (_cameraData == null || _center == null) return;
            
            _camera.orthographic = _cameraData.Orthographic;
            
            if(_cameraData.isRotation) _center.rotation = _cameraData.Rotation;
            if(_cameraData.isCenter) Center = _cameraData.Center;
            if(_cameraData.isShoulder) Shoulder = _cameraData.Shoulder;
        }
    }
}
