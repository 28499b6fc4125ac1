// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): SetDestination moves the object straight toward the
// destination each frame at speed (no navigation mesh).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool autoBraking { get; set; } = true;
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public Vector3 velocity { get; set; }
        public Vector3 nextPosition { get => transform.position; set => transform.position = value; }
        public Vector3 destination { get => _destination; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, _destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }

        public void Move(Vector3 offset) => transform.position += offset;

        private void Update()
        {
            if (!hasPath || isStopped)
            {
                velocity = Vector3.zero;
                return;
            }

            Vector3 pos = transform.position, to = _destination - pos;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= stoppingDistance + 1e-4f)
            {
                velocity = Vector3.zero;
                return;
            }

            Vector3 next = Vector3.MoveTowards(pos, _destination, System.Math.Min(step, to.magnitude - stoppingDistance));
            velocity = Time.deltaTime > 0f ? (next - pos) / Time.deltaTime : Vector3.zero;
            if (updatePosition) transform.position = next;
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}

namespace UnityEngine.Animations
{
    public enum Axis
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4
    }
}
