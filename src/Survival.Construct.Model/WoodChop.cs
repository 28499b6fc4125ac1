/*
 * Moves and starts wood-chip particle effects, and shows or hides the scene object tagged
 * BuildFoundation.
 */
using UnityEngine;

namespace Construct.Model
{
    public class WoodChop:MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem _chops;
        [SerializeField]
        private ParticleSystem _chops2;

        private bool _play;
        private GameObject _foundation;

        public void Show(Vector3 pos)
        {
            transform.position = pos;
            _chops.gameObject.SetActive(true);
            _chops2.gameObject.SetActive(true);
            // Play(true) also starts the child particle systems of _chops; _chops2 is only
            // activated here.
            _chops.Play(true);
            _play = true;
        }

        public void ShowConstructions(bool show)
        {
            // The found object is cached because FindGameObjectWithTag only returns active
            // objects, so after the object is hidden, the cached reference is what lets it be
            // shown again.
            if (_foundation == null)
                _foundation = GameObject.FindGameObjectWithTag("BuildFoundation");
            var go = _foundation;
            if (go!=null)
            {
                go.SetActive(show);
            }
        }

        private void Update()
        {
        }
    }
}
