/*
 * Forced hand directions; None holds zero and is the default.
 */
namespace InteractableInterface.Models
{
    public enum InteractableHandForcedDirection
    {
        None,
        Left,
        Right,
        Up,
        Down,
        FromParentCenter
    }
}
