/*
 * Window contract with a uid, an active flag and one parameterless update callback.
 */
using System;

namespace InteractableInterface.Interfaces
{
    public interface IInteractableWindow
    {
        string WindowUid { get; }
        bool IsActive { get; }

        void Listen(Action onUpdate);
        void Unlisten();
    }
}
