using UnityEngine;

namespace Other
{
    // The ocean surface. While the raft sails, the water's texture runs past it: Move(offset, seconds) scrolls
    // the surface by that offset over that time, Stop() stills it. The water plane itself stays in place.
    public class WaterMove : MonoBehaviour
    {
        private Vector3 _velocity;
        private float _remaining;

        public Vector3 Offset { get; private set; }

        public bool IsMoving => _remaining > 0f;

        public void Move(Vector3 offset, float seconds)
        {
            if (seconds <= 0f)
            {
                Offset += offset;
                Stop();
                return;
            }
            _velocity = offset / seconds;
            _remaining = seconds;
        }

        public void Stop()
        {
            _velocity = Vector3.zero;
            _remaining = 0f;
        }

        private void Update()
        {
            if (!IsMoving)
            {
                return;
            }
            var step = Mathf.Min(Time.deltaTime, _remaining);
            Offset += _velocity * step;
            _remaining -= step;
        }
    }
}
