/*
 * Declares a Zenject signal that carries a Vector3 and a float to listeners.
 */
namespace Survival.Signals
{
    using Zenject;
    using UnityEngine;

    public class PlayerLookAt : Signal<Vector3, float, PlayerLookAt>
    {
        
    }
}
