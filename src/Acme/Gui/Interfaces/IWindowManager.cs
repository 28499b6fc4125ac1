/*
 * A window's manager as NavigationStack shows and hides it.
 */
using System;

namespace Acme.Gui.Interfaces
{
    public interface IWindowManager
    {
        void Show();
        void Hide(Action onComplete);
        void Listen();
        void Unlisten();
    }
}
