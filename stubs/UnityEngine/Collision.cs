// Stand-in for UnityEngine.Collision (Unity engine): contact data.
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }
}
