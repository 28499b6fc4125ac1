/*
 * Caches one signal object per signal type, so repeated Window<W>() calls return the same
 * instance. Open resolves W from the container when the signal fires, and logs and gives up if it
 * cannot be resolved. It then hands the window to NavigationStack.Open with the signal's callback
 * bound to it. The callback runs after the stack has covered the windows below and before the new
 * window is shown.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Gui.Controllers
{
    // Gives the open signals of the windows and opens them on the NavigationStack.
    // The managers are resolved when their window first opens, so Transitions classes may name any window.
    public class WindowsController
    {
        private readonly DiContainer _container;
        private readonly NavigationStack _stack;
        private readonly Dictionary<Type, object> _signals = new Dictionary<Type, object>();

        public WindowsController(DiContainer container, NavigationStack stack)
        {
            _container = container;
            _stack = stack;
        }

        public OpenSignal<W> Window<W>() where W : IWindowManager
        {
            return Signal(() => new OpenSignal<W>(this));
        }

        public OpenSignal<W, V> Window<W, V>() where W : IWindowManager
        {
            return Signal(() => new OpenSignal<W, V>(this));
        }

        public int OpenWindows()
        {
            return _stack.Count;
        }

        public void CloseAllWindows()
        {
            _stack.CloseAll();
        }

        internal void Enter<W>() where W : IWindowManager
        {
            _stack.Enter(_container.Resolve<W>());
        }

        internal void Open<W>(Action<W> open) where W : IWindowManager
        {
            W window;
            try
            {
                window = _container.Resolve<W>();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                return;
            }

            // A null callback stays null, and the stack then skips it.
            _stack.Open(window, open == null ? (Action)null : () => open(window));
        }

        private T Signal<T>(Func<T> create)
        {
            if (!_signals.TryGetValue(typeof(T), out var signal))
            {
                signal = create();
                _signals[typeof(T)] = signal;
            }

            // The cast holds because each cached object is stored under its own type.
            return (T)signal;
        }
    }
}
