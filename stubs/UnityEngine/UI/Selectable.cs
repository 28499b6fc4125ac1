// Stand-in for UnityEngine.UI.Selectable (Unity UI): the interactable flag, which CanvasGroups above it can also switch off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool _interactable = true;

        public virtual bool IsInteractable()
        {
            if (!_interactable)
            {
                return false;
            }
            foreach (var group in GetComponentsInParent<CanvasGroup>())
            {
                if (group.enabled && !group.interactable)
                {
                    return false;
                }
                if (group.ignoreParentGroups)
                {
                    break;
                }
            }
            return true;
        }
    }
}
