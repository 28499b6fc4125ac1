/*
 * Fills a one-button popup that offers a swim to an island. Callers push the header text, icon,
 * water and food cost, travel time and trophy items into serialized UI fields. Each setter writes
 * only its own fields and shares no state with the others, so they can be called in any order.
 */
using System;
using Survival.Islands.Data;
using Survival.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Views.UIView;
using Acme.Localization.Controllers;
using Acme.Utils;
using Things.Models;
using Other.UISupport;

namespace Survival.Islands.View.Windows.View
{
    public class SwimToIslandWindow : UIPopupWindow1Button
    {
        [Inject]
        LocalizationManager _localization;
        [Inject]
        GameTimer _gameTimer;
        [SerializeField]
        Text _description;
        [SerializeField]
        Text _time;
        [SerializeField]
        private Text _water;
        [SerializeField]
        private Text _food;

        [SerializeField]
        private Image _icon;

        [Header("Кнопки")] [SerializeField] 
        private GameObject _buttonSwim;

        [SerializeField] 
        private UIUpgradableResultSlot[] _trophies;
        
        private int _timerId;

        //---------------------------------------------------------------------
        public void SetCost(IslandRequiredModel.CostModel cost)
        {
            _water.text = cost.Water.ToString();
            _food.text = cost.Food.ToString();
            SetTime(cost.Time);
        }

        private void SetTime(int second)
        {
            // Splits a second count into hours, minutes and seconds. For example, 3725 gives 1
            // hour with 125 seconds left, then 2 minutes and 5 seconds, shown as "01:02:05". Hours
            // are not wrapped at 24, so 90000 seconds shows "25:00:00".
            var hours = second / 3600;
            var timeInSeconds = second % 3600;
            var minutes = timeInSeconds / 60;
            var seconds = timeInSeconds % 60;

            _time.text = $"{hours:d2}:{minutes:d2}:{seconds:d2}";
        }

        public void SetIcon(string sprite)
        {
            _icon.SetSprite(sprite);
        }

        public void SetHeader(string text)
        {
            // ToUpper with no argument uses the current culture, and a null text throws.
            _description.text = text.ToUpper();
        }
        public void SetTrophies(Item[] items)
        {
            // Fills slots from items by index and hides the slots that have no matching item.
            // Items beyond the slot count are dropped, and a null items array throws.
            for (int i = 0; i < _trophies.Length; i++)
            {
                if (i < items.Length)
                {
                    _trophies[i].Set(items[i], 0, true);
                }
                else
                {
                    _trophies[i].gameObject.SetActive(false);
                }
            }  
        }
        
        
        //---------------------------------------------------------------------
    }
}
