/*
 * A panel view that a window container moves under its transform and detaches.
 */
using UnityEngine;

namespace Acme.Gui.Interfaces
{
    public interface IPanel
    {
        string Uid { get; }
        void Attach(Transform parent);
        void Detach();
        void Listen();
        void Unlisten();
    }
}
