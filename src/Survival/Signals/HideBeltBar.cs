/*
 * Declares a Zenject signal that carries one bool value to its listeners.
 */
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
    public class HideBeltBar : Signal<bool, HideBeltBar> { }
}
