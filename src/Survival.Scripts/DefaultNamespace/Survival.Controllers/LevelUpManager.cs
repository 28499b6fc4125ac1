/*
 * Raises maximum health to the hit points defined for a level. When show is true, it also applies
 * a health increment and shows the level-up view after 0.8 seconds.
 */
using DG.Tweening;
using Other;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Things.Models;

namespace Survival.Controllers
{
    public class LevelUpManager
    {
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly PlayerLevels _levels;
        private readonly LevelUp _levelUp;
        
        public LevelUpManager(ICharacteristicManager characteristicsManager, PlayerLevels levels, LevelUp levelUp)
        {
            _characteristicsManager = characteristicsManager;
            _levels = levels;
            _levelUp = levelUp;
        }

        /// <summary>
        /// Returns with no change unless the new level raises the maximum. For example, old max
        /// 100, Levels[level] 120 and current health 70 give a maxLimit change of 20 and an
        /// increment of 50. With show false, only the maximum changes.
        /// </summary>
        public void LevelUp(int level, bool show = true)
        {
            const string key = "Health";
            var characteristic = _characteristicsManager.GetCharacteristic(key);
            var oldMax = characteristic.Max;
            var newMax = _levels.Levels[level].HitPoints;
            var offset = newMax - oldMax;
            if (offset <= 0)
            {
                return;
            }
            var healthValue = characteristic.Value;
            var diffOfHealthNewAndOld = newMax - healthValue;
            var data = new ChangesData(global::Survival.Scales.DataBase.EffectType.increment, 0, diffOfHealthNewAndOld);
            var addMaxLimitData = new ChangesData(global::Survival.Scales.DataBase.EffectType.maxLimit, offset, 0);
            _characteristicsManager.Change(key, addMaxLimitData);
            if (!show)
            {
                return;
            }
            _characteristicsManager.Change(key, data);
            // The delayed call ignores time scale, so it fires even while the game is paused; the
            // view receives level + 1.
            DOVirtual.DelayedCall(0.8f, () => _levelUp.Show(level + 1), true);
        }
    }
}
