using System;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;

namespace Acme.Gui.Signals
{
    // Opens the window of manager W (WindowsController.Window<W>() makes it).
    public class OpenSignal<W> where W : IWindowManager
    {
        private readonly WindowsController _windows;

        public OpenSignal(WindowsController windows)
        {
            _windows = windows;
        }

        public void Fire()
        {
            _windows.Open<W>(null);
        }
    }

    // Opens the window of manager W and hands it the value (W.Open(V) runs before the window shows).
    public class OpenSignal<W, V> where W : IWindowManager
    {
        private readonly WindowsController _windows;

        public OpenSignal(WindowsController windows)
        {
            _windows = windows;
        }

        public void Fire(V value)
        {
            _windows.Open<W>(window =>
            {
                if (window is IOpen<V> open)
                {
                    open.Open(value);
                }
                else
                {
                    UnityEngine.Debug.LogWarning($"{typeof(W).Name} does not take a {typeof(V).Name}");
                }
            });
        }
    }

    public static class OpenSignalExtensions
    {
        // Callers pass the actions of an Action[] one by one.
        public static void Fire<W>(this OpenSignal<W, Action[]> signal, params Action[] actions)
            where W : IWindowManager
        {
            signal.Fire(actions);
        }
    }
}
