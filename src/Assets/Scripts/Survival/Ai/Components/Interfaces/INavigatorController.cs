using UnityEngine;

namespace Survival.Ai.Components.Interfaces
{
    /// <summary>
    /// Exposes a single write-only Vector3 Point; nothing can read it back through this interface.
    /// </summary>
    public interface INavigatorController
    {
        Vector3 Point { set; }
    }
}
