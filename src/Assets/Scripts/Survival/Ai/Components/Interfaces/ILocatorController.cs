using UnityEngine;

namespace Survival.Ai.Components.Interfaces
{
    /// <summary>
    /// Write-only Locate flag and LocateTarget point; no getters are declared.
    /// </summary>
    public interface ILocatorController
    {
        bool Locate { set; }
        Vector3 LocateTarget { set; }
    }
}
