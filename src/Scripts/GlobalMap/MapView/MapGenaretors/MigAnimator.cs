/*
 * Places a highlight object at a world position and fires the "Mig" trigger on the Animator
 * fetched in Awake.
 */
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    [RequireComponent(typeof(Animator))]
    public class MigAnimator : MonoBehaviour
    {

        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>(); 
        }

        public void Mig(int i = 0)
        {
            _animator.SetTrigger("Mig");  
        }

        public void SetPosition(Vector3 position)
        {
            this.gameObject.transform.position = position;
        }

    }
}
