/*
 * Declares a Zenject signal that carries a bool flag and a string.
 */
namespace Survival.Signals
{
    using System;
    using Zenject;

    public class LowStatusSignal : Signal<Boolean, string, LowStatusSignal>
    {
        
    }
}
