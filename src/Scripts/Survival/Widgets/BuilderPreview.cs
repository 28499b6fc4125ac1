/*
 * Placement preview for building. Right and Wrong fetch the construction's preview object from the
 * injected PreviewFactory and pass it to Show. Show parents it under this transform, paints every
 * child mesh renderer with the right or wrong material, and moves the whole preview to the target
 * pose. Hide deactivates the preview; _isActive mirrors that state, so repeated Hide or Show calls
 * skip SetActive.
 */
using Construct.Model;
using UnityEngine;
using Zenject;

namespace Survival.Widgets {
    public class BuilderPreview : MonoBehaviour {
        [SerializeField]
        private Material _right;
        [SerializeField]
        private Material _wrong;
        public Material MaterialForSelect;
        
        [Inject]
        private PreviewFactory _factory;
        
        private MeshRenderer[] _renderer;
        private Transform _transform;
        private GameObject _mesh;
        private Vector3 _posForGizmo;
        private bool _isActive = true;

        /// <summary>
        /// Show uses _transform, which is assigned only here.
        /// </summary>
        private void Start () {
            _transform = GetComponent<Transform>();
        }

        public void Hide () {
            if (_isActive) {
                gameObject.SetActive (false);
                _isActive = false;
            }
        }

        public void Right (Construction construction, Vector3 position, Quaternion rotation) {
            Show (_right, _factory.Get(construction), position, rotation);
        }

        public void Wrong (Construction construction, Vector3 position, Quaternion rotation) {
            Show (_wrong, _factory.Get(construction), position, rotation);
        }

        private void Show (Material material, GameObject prefab, Vector3 position, Quaternion rotation) {
            if (!_isActive) {
                gameObject.SetActive (true);
                _isActive = true;
            }

            // A prefab is swapped in only when it differs from the current one. The old mesh is
            // deactivated, and the new one is parented here and moved to the local origin.
            if (_mesh != prefab) {
                if (_mesh != null) {
                    _mesh.SetActive(false);
                }

                _mesh = prefab;

                _mesh.SetActive(true);
                _mesh.transform.SetParent(_transform, false);
                _mesh.transform.localPosition = new Vector3();
                _mesh.transform.rotation = new Quaternion();

                // Renderers are re-collected only on a prefab change and cached for later calls
                // with the same prefab.
                _renderer = GetComponentsInChildren<MeshRenderer>();
            }

            foreach (var rend in _renderer) {
                // Every material slot gets the same material, so a renderer with three slots shows
                // _right or _wrong three times. Assigning sharedMaterials avoids creating
                // per-renderer material instances.
                Material[] mats = new Material[rend.sharedMaterials.Length];
                for (int i = 0; i < mats.Length; i++) {
                    mats[i] = material;
                }

                rend.sharedMaterials = mats;
            }

            _transform.SetPositionAndRotation (position, rotation);
        }

        public void SetPositionForGizmo (Vector3 pos) {
            _posForGizmo = pos;
        }
    }
}
