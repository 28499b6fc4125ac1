/*
 * Declares four Zenject signals, each carrying a string and an int. DamageWithPosition also
 * carries a Vector3 position.
 */
namespace Survival.Signals
{
    using UnityEngine;
    using Zenject;

    public class Damage : Signal<string, int, Damage>
    {
    }

    public class EffectDamage : Signal<string, int, EffectDamage>
    {
    }
    
    public class DamageOnZombieRaft : Signal<string, int, DamageOnZombieRaft>
    {
    }

    public class DamageWithPosition : Signal<string, int, Vector3, DamageWithPosition>
    {
    }
}
