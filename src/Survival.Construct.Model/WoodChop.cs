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

        public void Show(Vector3 pos)
        {
            transform.position = pos;
            _chops.gameObject.SetActive(true);
            _chops2.gameObject.SetActive(true);
            _chops.Play(true);
            _play = true;
        }

        public void ShowConstructions(bool show)
        {
            var go = GameObject.FindGameObjectWithTag("BuildFoundation");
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
