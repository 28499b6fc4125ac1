/*
 * A window view, shown with an action to run after it turns on and hidden with an action to run
 * once it is off.
 */
using System;

namespace Acme.Gui.Interfaces
{
    public interface IWindowPrefab
    {
        void Show(Action listen);
        void Hide(Action onComplete);
        void Unlisten();
    }
}
