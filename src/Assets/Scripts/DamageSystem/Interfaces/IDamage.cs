/*
 * Declares damage and death hooks, and an HP restore reporting a bool.
 */
using System;

namespace DamageSystem.Interfaces
{
    public interface IDamage
    {
        void OnDamage();
        void OnDie();
        void RestoreHP(float timeForRestoreToFull, Action<bool> restore);
    }
}
