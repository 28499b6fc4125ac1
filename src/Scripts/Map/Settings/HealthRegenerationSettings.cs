/*
 * Regeneration amounts by level. A negative level, the default, gives the no-canopy value, and a
 * level past the end of the array reuses its last entry, so level 7 with five entries returns
 * index 4.
 */
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/HealthRegenerationSettings", fileName = "HealthRegenerationSettings")]
    public class HealthRegenerationSettings : ScriptableObject
    {
        [SerializeField]
        private int _withoutCanopy;
        [SerializeField]
        private int[] _healthByLevel;

        public int GetAmountRegeneration(int level = -1)
        {
            if (level < 0)
            {
                return _withoutCanopy;
            }

            if (level >= _healthByLevel.Length)
            {
                return _healthByLevel[_healthByLevel.Length - 1];
            }

            return _healthByLevel[level];
        }
    }
}
