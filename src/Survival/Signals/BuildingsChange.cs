/*
 * Declares a Zenject signal that carries a list of strings to its listeners.
 */
using System.Collections.Generic;
using Zenject;

namespace Survival.Signals
{
    public class BuildingsChange : Signal<List<string>, BuildingsChange>
    {
    }
}
