using System;
using System.Collections.Generic;
using Zenject;

namespace Acme.Gui.Signals
{
    // Fired with true when the game pauses, false when it goes on. It also tells whether a handler listens.
    public class Pause : Signal<bool, Pause>
    {
        private readonly List<Action<bool>> _handlers = new List<Action<bool>>();

        public new void Listen(Action<bool> handler)
        {
            base.Listen(handler);
            _handlers.Add(handler);
        }

        public new void Unlisten(Action<bool> handler)
        {
            base.Unlisten(handler);
            _handlers.Remove(handler);
        }

        public bool Contains(Action<bool> handler)
        {
            return _handlers.Contains(handler);
        }
    }
}
