/*
 * Bonus pairs a label with a percentage, and BonusesPanel writes bonuses into a fixed set of Text
 * slots, blanking every slot first so slots past the given array stay empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations
{
    public class Bonus
    {
        public readonly string Name;
        public readonly int Count;

        public Bonus(string name = "", int count = 0)
        {
            Name = name;
            Count = count;
        }

        /// <summary>
        /// Builds a new empty Bonus on each read.
        /// </summary>
        public static Bonus Clear
        {
            get { return new Bonus(string.Empty, 0); }
        }
    }

    public class BonusesPanel : MonoBehaviour
    {
        [SerializeField] private Text[] _bonuses;

        /// <summary>
        /// After blanking, slot 0 gets the empty bonus, which still renders the green "+ 0%" tag.
        /// </summary>
        public void Reset()
        {
            Clear();
            SetBonus(0, Bonus.Clear);
        }

        /// <summary>
        /// bonuses must be no longer than _bonuses, or the slot lookup throws; a null array throws
        /// as well.
        /// </summary>
        public void SetBonuses(Bonus[] bonuses)
        {
            Clear();
            for (var i = 0; i < bonuses.Length; i++)
            {
                SetBonus(i, bonuses[i]);
            }
        }

        private void SetBonus(int index, Bonus bonus)
        {
            _bonuses[index].text = $"{bonus.Name} <color=#71D316FF>+ {bonus.Count}%</color>";
        }

        private void Clear()
        {
            for (var i = 0; i < _bonuses.Length; i++)
            {
                _bonuses[i].text = string.Empty;
            }
        }
    }
}
