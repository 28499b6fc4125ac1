using System;
using Zenject;

namespace Dublons.Signals
{
    /// <summary>
    /// Subtract dublons
    /// </summary>
    public class Subtract : Signal<int, Action, Action, string, Subtract>
    {
    }
}
