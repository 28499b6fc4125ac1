/*
 * Four shapes for interactable views; Square holds zero and is the default.
 */
namespace InteractableInterface.Models
{
    public enum InteractableViewType
    {
        Square,
        Circle,
        Round,
        Romb
    }
}
