/*
 * A cell for a timed free item. Every half second it compares a saved end time in ticks, stored
 * under "EndTimer.FreeDublons", with the current clock. Once that time has passed, it hides the
 * timer, shows the button and puts a localized free label in the price text. Before then, it hides
 * the button and shows the time left as hours, minutes and seconds.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Helpers;
using Acme.Localization.Interfaces;
using Acme.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    public class ModernShopTimerCellView : ModernShopBaseCellView
    {
        [SerializeField] private UIUpgradableResultSlot _slot;
        [SerializeField] private Text _timer;
        
        [Inject] private IDataService              _dataService;
        [Inject] private ILocalization _localization;
        
        /// <summary>
        /// The next Time.time at which to check again. It starts at 0, so the first Update checks
        /// right away.
        /// </summary>
        private float _updateTime;
        
        protected override void Set(Data data)
        {
            _slot.Set(data.Items[0], data.Quantity[0]);
        }
        
        private void Update()
        {
            if (this._updateTime - Time.time < 0)
            {
                long endTimer = _dataService.GetLong("EndTimer.FreeDublons");
                // Both values are DateTime ticks (100 ns each), so the difference is converted to
                // seconds below.
                long result = endTimer - DateTime.Now.Ticks;
                if (result < 0)
                {
                    _timer.Deactivate();
                    _button.Activate();
                    _price.text = _localization.Get("Bank.Iap.Free").ToUpper();
                }
                else
                {
                    _timer.Activate();
                    _button.Deactivate();
                    string hmSfromSecons = TimeUtil.GetHMSFromSecons(result / TimeSpan.TicksPerSecond);
                    _timer.text = hmSfromSecons;
                }
                this._updateTime = Time.time + 0.5f;
            }
        }
    }
}
