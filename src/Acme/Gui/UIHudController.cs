using UnityEngine;

namespace Acme.Gui
{
    // The canvas of the HUD: the panels and the game's controls are made under it (UiControllerFactory).
    [RequireComponent(typeof(RectTransform))]
    public class UIHudController : MonoBehaviour
    {
    }
}
