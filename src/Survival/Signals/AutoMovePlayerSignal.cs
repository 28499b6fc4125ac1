/*
 * Declares a Zenject signal carrying a Transform, two floats and an Action callback.
 */
namespace Survival.Signals
{
    using UnityEngine;
    using Zenject;

    public class AutoMove : Signal<Transform, float, float, System.Action, AutoMove>
    {
    }
}
