/*
 * Exposes a single Unity Transform through the read-only ViewDamage property.
 */
using UnityEngine;

namespace DamageSystem.Interfaces
{
    public interface IDamageView
    {
        Transform ViewDamage { get; }
    }
}
