using System;
using Zenject;

namespace Dublons.Signals
{
    /// <summary>
    /// Delayed subtract dublons
    /// </summary>
    public class DelayedSubtract : Signal<int, Action<Action>, Action, string, DelayedSubtract>
    {
    }
}
