/*
 * Scatters the child rigidbodies when Boom is called. Each body becomes dynamic, with gravity and
 * a push made of random X and Y parts and a fixed -40 on Z. Boom then disables this component and
 * fires the interaction-enable signal with a fixed id.
 */
using System;
using InteractionObjects;
using UnityEngine;
using Zenject;

namespace Other
{
    public class Explosion : MonoBehaviour
    {
        [Inject] private InteractionObjectsInstaller.InteractionEnable _interactionEnable;
        private Rigidbody[] _bodies;
        private void Start()
        {
            _bodies = GetComponentsInChildren<Rigidbody>();
        }

        public void Boom()
        {
            // Boom can run before Start, so the bodies are gathered on demand.
            if (_bodies == null)
            {
                Start();
            }
            if (_bodies == null)
            {
                return;
            }
            foreach (var body in _bodies)
            {
                body.isKinematic = false;
                body.useGravity = true;
                // The integer Range excludes its upper bound, so the X and Y parts are whole
                // numbers from -20 to 19.
                body.AddForce(new Vector3(UnityEngine.Random.Range(-20,20), UnityEngine.Random.Range(-20,20), -40));
            }

            enabled = false;
            _interactionEnable.Fire("VodkaBox1");
        }
    }
}
