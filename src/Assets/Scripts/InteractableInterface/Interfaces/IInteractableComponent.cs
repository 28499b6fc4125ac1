/*
 * Contract for a selectable interactive component with a uid, a path, a view shape, a forced hand
 * direction, shadow and selection flags, and a two-string press callback.
 */
using System;
using InteractableInterface.Models;

namespace InteractableInterface.Interfaces
{
    public interface IInteractableComponent
    {
        /// <summary>
        /// Read-only here; implementers take a new value through SetComponentUid.
        /// </summary>
        string ComponentUid { get; }
        string Path { get; set; }
        bool IsCustomizedSelect { get; }
        InteractableViewType Type { get; }
        InteractableHandForcedDirection ForcedDirection { get; }
        bool ParentUp { get; }
        bool WithShadow { get; set; }
        bool IsSelected { get; set; }

        void Listen(Action<string, string> onPress);
        void Unlisten();
        void Select();
        void Deselect();
        void SetComponentUid(string uid);
    }
}
