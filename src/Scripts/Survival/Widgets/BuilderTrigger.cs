using Acme.Helpers;
using UnityEngine;

namespace Survival.Widgets {
    public class BuilderTrigger : MonoBehaviour {
        public bool IsTrigger { get; private set; }

        private bool _isTriggerStay;

        private void OnTriggerEnter(Collider other)
        {       
            Debug.Log("trigger enter = " + other.name);
            IsTrigger = true;
            
        }

        private void OnTriggerExit(Collider other)
        {       
            Debug.Log("trigger exit = " + other.name);
            IsTrigger = false;
        }
    }
}
