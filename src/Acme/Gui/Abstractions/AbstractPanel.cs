using UnityEngine;

namespace Acme.Gui.Abstractions
{
    // The view of a panel: Attach moves it under a window's slot and turns it on, Detach turns it off.
    public abstract class AbstractPanel : MonoBehaviour
    {
        public virtual void Attach(Transform parent)
        {
            transform.SetParent(parent, false);
            gameObject.SetActive(true);
        }

        public virtual void Detach()
        {
            gameObject.SetActive(false);
        }

        public virtual void Unlisten()
        {
        }
    }
}
