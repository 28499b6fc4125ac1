// Stand-in for UnityEngine.UI.Selectable (Unity UI): the interactable flag, which CanvasGroups above it can also switch off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool _interactable = true;
        private Graphic _targetGraphic;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return _targetGraphic; }
            set { _targetGraphic = value; }
        }

        public Image image
        {
            get { return _targetGraphic as Image; }
            set { _targetGraphic = value; }
        }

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

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }
}
