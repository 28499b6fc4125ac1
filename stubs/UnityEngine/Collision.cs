// Stand-in for UnityEngine.Collision, ContactPoint and ControllerColliderHit (Unity engine): contact data.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
        public float separation { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public int contactCount => contacts.Length;
        public ContactPoint GetContact(int index) => contacts[index];
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; set; }
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 moveDirection { get; set; }
        public float moveLength { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }
}
