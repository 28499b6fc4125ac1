using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Zenject;

namespace Acme.Gui
{
    // The entry of a scene (the installers' EnterTo<T>()): opens the scene's first window, T.
    // It opens the manager T that the scene binds as a single instance. (The installers also bind
    // IWindowManager to T for it, but with no scope, so injecting that would make a second T.)
    public class CodePoint<T> : IInitializable where T : IWindowManager
    {
        private readonly WindowsController _windows;

        public CodePoint(WindowsController windows)
        {
            _windows = windows;
        }

        public void Initialize()
        {
            _windows.Enter<T>();
        }
    }
}
