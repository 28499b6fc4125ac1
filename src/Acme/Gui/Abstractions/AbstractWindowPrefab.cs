using System;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Acme.Gui.Abstractions
{
    // The view of a window. Show turns it on and then lets its manager listen; Hide turns it off.
    public abstract class AbstractWindowPrefab : MonoBehaviour, IWindowPrefab
    {
        protected Action _onCloseThisWindow;

        public void Show()
        {
            Show(null);
        }

        public virtual void Show(Action listen)
        {
            gameObject.SetActive(true);
            listen?.Invoke();
        }

        public virtual void Hide(Action onComplete = null)
        {
            _onCloseThisWindow = null;
            gameObject.SetActive(false);
            onComplete?.Invoke();
        }

        public abstract void Unlisten();

        // The action that the device's back key runs while this window is on top.
        public void ListenClose(Action onClose)
        {
            _onCloseThisWindow = onClose;
        }

        internal bool CloseByBackKey()
        {
            if (_onCloseThisWindow == null || !gameObject.activeInHierarchy)
            {
                return false;
            }

            _onCloseThisWindow();
            return true;
        }
    }
}
