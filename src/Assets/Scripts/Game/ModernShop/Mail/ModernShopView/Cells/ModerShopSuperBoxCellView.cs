/*
 * A box offer cell that is either ready to open or counting down. It reads an end time in DateTime
 * ticks from IDataService and, each frame, shows the active content when that time has passed or
 * the timer content with the time left otherwise. Cells marked IsAlwaysOpen stay on the active
 * content and skip the per-frame checks.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Utils;
using DefaultNamespace.ModernShop;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ModernShop.Cells
{
    public class ModerShopSuperBoxCellView : ModernShopBaseCellView
    {
        public const string SAVE_TIMER_SUPERBOX = "save.timer.superbox";
        
        [SerializeField] private GameObject   _timerButton;
        [SerializeField] private Text _timer;
        [SerializeField] private Image        _icon;
        
        [Inject] private IDataService _dataService;
        
        /// <summary>
        /// A static flag shared by every instance. When it is set, Update reads the stored end time
        /// again, and GetEndTime clears the flag.
        /// </summary>
        [HideInInspector] public static bool NeedRefresh;
        
        [SerializeField] private GameObject _activeData;
        [SerializeField] private GameObject _timerData;

        private long _endTime;
        private bool _isAlwaysOpen;

        protected override void Set(Data data)
        {
            _isAlwaysOpen = data.IsAlwaysOpen;
            // The cast to object bypasses Unity's overloaded null check, so only a reference that
            // was never assigned is skipped.
            if ((object)_icon != null)
            {
                UISupport.SetSprite(_icon, data.Icon);
            }
            
            GetEndTime();
            RefreshButtons();

            // This comes after RefreshButtons so that it overrides the timer-based visibility for
            // always-open cells.
            if (_isAlwaysOpen)
            {
                _activeData.SetActive(true);
                _timerData.SetActive(false);
            }
        }
        
        private void Update()
        {
            if (_isAlwaysOpen) return;
            
            RefreshButtons();
            
            if(NeedRefresh)
            {
                GetEndTime();
            }
        }

        private void RefreshButtons()
        {
            // For example, an end time 90 seconds ahead leaves 900,000,000 ticks, which the timer
            // shows as 90 seconds in hours, minutes and seconds.
            var remaining = _endTime - DateTime.Now.Ticks;
            _activeData.SetActive(remaining <= 0);
            _timerData.SetActive(remaining > 0);
            
            if (remaining > 0)
            {
                _timer.text = TimeUtil.GetHMSFromSecons(remaining / TimeSpan.TicksPerSecond);
            }
        }
        
        private void GetEndTime()
        {
            _endTime = _dataService.GetLong(SAVE_TIMER_SUPERBOX);
            NeedRefresh = false;
        }
    }
}
