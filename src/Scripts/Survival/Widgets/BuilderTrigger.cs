/*
 * Counts colliders that currently overlap this trigger. Each enter raises the count and each exit
 * lowers it, and IsTrigger stays true until the count falls back to 0.
 */
using Acme.Helpers;
using UnityEngine;

namespace Survival.Widgets {
    public class BuilderTrigger : MonoBehaviour {
        public bool IsTrigger { get; private set; }

        private bool _isTriggerStay;

        private int _triggerCount;

        private void OnTriggerEnter(Collider other)
        {       
            Debug.Log("trigger enter = " + other.name);
            _triggerCount++;
            IsTrigger = true;
            
        }

        private void OnTriggerExit(Collider other)
        {       
            Debug.Log("trigger exit = " + other.name);
            _triggerCount--;
            IsTrigger = _triggerCount > 0;
        }
    }
}
