// Stand-ins for UnityEngine.AI and UnityEngine.Animations (Unity engine). The game only names these namespaces in
// `using` lines and calls nothing in them, so each keeps one type for the namespace to exist.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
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
