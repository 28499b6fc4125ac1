namespace Survival.Signals
{
    using Zenject;
    using UnityEngine;
    using Interfaces;

    public class TestSpawnPickable : Signal<string, TestSpawnPickable>
    { }

    public class TestAdvSwitch : Signal<bool, TestAdvSwitch>
    { }
}
