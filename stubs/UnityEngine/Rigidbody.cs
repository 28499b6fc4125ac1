// Stand-in for UnityEngine.Rigidbody (Unity engine): velocity and angular velocity move the transform each
// FixedUpdate (no gravity or contacts are simulated); forces change the velocity.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        /// <summary>
        /// Nothing in this stub ever sets isSleeping to true, and AddForce only clears it, so a
        /// body never goes to sleep, unlike Unity, which puts bodies at rest to sleep on its own.
        /// </summary>
        public bool isSleeping { get; private set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / Math.Max(mass, 1e-4f) * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / Math.Max(mass, 1e-4f); break;
                default: velocity += force; break;
            }

            isSleeping = false;
        }

        private void FixedUpdate()
        {
            if (isKinematic || isSleeping) return;
            float dt = Time.deltaTime;
            if (drag > 0f) velocity *= Math.Max(0f, 1f - drag * dt);
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if (v.sqrMagnitude > 0f) transform.position += v * dt;
            // Freezing any one rotation axis stops all rotation here, whereas Unity freezes only
            // the axes that are named.
            if (!freezeRotation && (constraints & RigidbodyConstraints.FreezeRotation) == 0 && angularVelocity.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
        }
    }
}
