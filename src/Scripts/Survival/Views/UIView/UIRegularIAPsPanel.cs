/*
 * Shop panel that lists regular in-app purchases plus one reward-video cell. SetRecipes rebuilds
 * the list from goods and their matching IAP item records, reusing cell instances across calls and
 * creating new ones only when the list grows. Cell clicks are forwarded to the callbacks stored by
 * Listen, and pause or loss of focus is reported through the pause callback until Unlisten clears
 * it.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Acme.Market;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIView
{
    public class UIRegularIAPsPanel : AbstractPanel
    {
        [SerializeField]
        private UIRegularIAPCell _iapPrefab;
        [SerializeField]
        private UIVideoCell _videoPrefab;
        [SerializeField]
        private Transform _iapContainer;

        [Inject]
        private readonly LocalizationManager _localization;
        [Inject]
        private readonly DiContainer _container;
        [Inject]
        private readonly MarketController _marketController;

        public UIVideoCell VideoCell;

        private Action<Goods> _onBuy;
        private Action _onVideo;
        private Action<bool> _onPause;
        /// <summary>
        /// Cell pool in display order. After SetRecipes, cell i shows goodList[i], and cells past
        /// the list length stay hidden.
        /// </summary>
        private List<UIRegularIAPCell> _iaps = new List<UIRegularIAPCell>();

        public void Listen (Action<Goods> onBuy, Action onVideo, Action<bool> onPause) {
            _onBuy = onBuy;
            _onVideo = onVideo;
            _onPause = onPause;
        }

        public override void Unlisten () {
            _onBuy = null;
            _onVideo = null;
            _onPause = null;
        }

        public void SetRecipes (List<Goods> goodList, List<IAPItem> iapItemList) {
            // Every pooled cell is unhooked and hidden first, so surplus cells stay off when the
            // new list is shorter; InitIap reactivates the ones in use.
            foreach (var iap in _iaps) {
                iap.Unlisten();
                iap.gameObject.SetActive(false);
            }

            // The video reward is the first reward amount of the item whose Uid contains
            // "coins_video".
            var videoItem = iapItemList.Find(x => x.Uid.Contains("coins_video"));
            CreateVideoCell(videoItem.Rewards[0].Amount);

            for (int i = 0; i < goodList.Count; i++) {
                // The pool grows one cell per missing index. With 8 goods and 5 cached cells,
                // indices 5, 6 and 7 each create a cell before InitIap runs.
                if (_iaps.Count <= i) {
                    CreateIap(goodList[i]);
                }

                var good = goodList[i];
                // Goods and IAP items are paired by equal Uid. The item supplies the name key and
                // icon, and the good supplies the amount and price.
                var iapItem = iapItemList.Find(item => item.Uid == good.Uid);
                InitIap(_iaps[i], iapItem, good);
                // Clearing the badge on every cell keeps a reused cell from showing an old badge.
                _iaps[i].SetSpecial(false, SpecialOffer.OfferType.None);
            }

            // Badges are fixed by position: the fourth cell (index 3) is marked best seller and
            // the seventh (index 6) best cost, whatever goods they hold.
            _iaps[3].SetSpecial(true, SpecialOffer.OfferType.BestSeller);
            _iaps[6].SetSpecial(true, SpecialOffer.OfferType.BestCost);
        }

        private void OnBuyButton (Goods good) {
            _onBuy?.Invoke(good);
        }

        private void CreateIap (Goods good) {
            // Instantiating through the DiContainer fills the cell's own [Inject] fields. Passing
            // false to SetParent keeps the prefab's local layout values.
            var cell = _container.InstantiatePrefab(_iapPrefab).GetComponent<UIRegularIAPCell>();
            cell.transform.SetParent(_iapContainer, false);
            _iaps.Add(cell);
        }

        private void InitIap (UIRegularIAPCell cell, IAPItem item, Goods good) {
            cell.gameObject.SetActive(true);
            cell.Set(_localization.Get(item.name_lang_key), item.Icon_id, good.Reward[0].Amount.ToString(), _marketController.Price(good), string.Empty);
            cell.Listen(OnBuyButton, good);
        }

        private void CreateVideoCell (int reward) {
            // The video cell is created once and reused; each call reactivates it and rebinds it
            // with the current reward.
            if (VideoCell == null) {
                VideoCell = _container.InstantiatePrefab(_videoPrefab).GetComponent<UIVideoCell>();
                VideoCell.transform.SetParent(_iapContainer, false);
            }

            VideoCell.gameObject.SetActive(true);
            VideoCell.Listen(OnVideoClick, reward);
        }

        private void OnVideoClick () {
            _onVideo?.Invoke();
        }

        private void OnApplicationPause (bool pauseStatus) {
            if (_onPause == null) {
                return;
            }

            _onPause.Invoke(pauseStatus);
        }

        /// <summary>
        /// Losing focus is reported as a pause (hasFocus false becomes true), so focus and pause
        /// messages feed one callback.
        /// </summary>
        private void OnApplicationFocus (bool hasFocus) {
            if (_onPause == null) {
                return;
            }

            _onPause.Invoke(!hasFocus);
        }
    }
}
