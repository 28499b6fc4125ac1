/*
 * Projectile component: on its first trigger or collision with an object outside the ignored
 * layers, it freezes its rigidbody and reports the hit through the injected LongrangeHit signal.
 */
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class Ammo : MonoBehaviour
    {
        private Vector3 _hitPoint;

        [Inject] private Signals.LongrangeHit _longrangeHit;
        
        private void OnTriggerEnter(Collider other)
        {
            Hit(other.gameObject);
        }

        private void OnCollisionEnter(Collision other)
        {
            Hit(other.gameObject);
        }

        /// <summary>
        /// Both trigger and collision contacts land here. Barrier, Ignore Raycast and Water layers
        /// pass through, and making the body kinematic stops it where it struck.
        /// </summary>
        private void Hit(GameObject other)
        {
            Debug.Log(other.name);
            if (other.layer == LayerMask.NameToLayer("ColliderBarier"))
                return;
            if (other.layer == LayerMask.NameToLayer("Ignore Raycast"))
                return;
            if (other.layer == LayerMask.NameToLayer("Water"))
                return;

            GetComponent<Rigidbody>().isKinematic = true;
            _longrangeHit.Fire(other.gameObject, gameObject);
        }
    }
}
