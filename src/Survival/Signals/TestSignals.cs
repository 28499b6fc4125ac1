/*
 * Declares Zenject test signals: one carries a string and the other a bool.
 */
namespace Survival.Signals
{
    using Zenject;
    using UnityEngine;

    public class TestSpawnPickable : Signal<string, TestSpawnPickable>
    { }

    public class TestAdvSwitch : Signal<bool, TestAdvSwitch>
    { }
}
