using UnityEngine;

namespace Survival.Ai.Components.Interfaces
{
    /// <summary>
    /// Pausable mover set up with an IMoveController and a speed; Point is write-only.
    /// </summary>
    public interface IMover : IPause
    {
        void Initialize(IMoveController controller, float speed);
        Vector3 Point { set; }
    }
}
