/*
 * A drag item cell whose pointer-down and begin-drag handlers are overridden with empty bodies, so
 * none of the base cell's handling for those two events runs.
 */
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine.EventSystems;

namespace DefaultNamespace.Survival.Player3d
{
    public class UIDragPlayerCell : UIDragItemCell
    {
        public override void OnPointerDown(PointerEventData eventData) {}
        public override void OnBeginDrag(PointerEventData eventData) {}
    }
}
