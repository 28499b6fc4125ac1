/*
 * Tracks which time-limited shop offers are active, saves them under one key, and opens their
 * windows and icon buttons. OnEvent finds the first configured offer whose StartEvent matches an
 * event name. If that offer is not active yet, it stamps it with the current time, gives it an
 * icon button, adds it to the active list and saves. Depending on the offer type and whether the
 * offer was already active, it then opens the offer window or fires the island statistic. On the
 * buy path the window closes and the shop is called. After the purchase, the offer's activation
 * time is reset and expired EveryEvent offers are removed along with their buttons.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui;
using DefaultNamespace.ModernShop;
using JetBrains.Annotations;
using Statistics;
using Statistics.Signals;
using Survival;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace DefaultNamespace.TimeOffers
{
    public class TimeOffersManager : ITickable
    {
        private const string SAVE_KEY = "time.offers.save";
        private readonly TimeOffersData _data;
        private readonly TimeOffersGraphics _graphics;
        private readonly TimeOfferIconPanelManager _iconPanelManager;
        private readonly IDataService _dataService;
        private readonly ModernShopManager _modernShop;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly DiContainer _di;
        /// <summary>
        /// An index buffer reused by DeleteOffers so it doesn't allocate a new list on each call.
        /// </summary>
        private readonly List<int> _forDelete = new List<int>();

        private ActiveOffers _activeOffers;
        
        public TimeOffersManager(TimeOffersData data, TimeOffersGraphics graphics, StatisticsHappened statisticsChange, TimeOfferIconPanelManager iconPanelManager, IDataService dataService, ModernShopManager modernShop, StatisticsAdd statisticsAdd, DiContainer di)
        {
            _data = data;
            _graphics = graphics;
            _iconPanelManager = iconPanelManager;
            _dataService = dataService;
            _modernShop = modernShop;
            _statisticsAdd = statisticsAdd;
            _di = di;
            // Loading happens in the constructor, so _activeOffers exists before any event or
            // click arrives.
            Load();
        }

        private void OnEvent(string name, int value)
        {
            List<TimeOffer> offers = _data.Get();
            TimeOffer offer = offers.Find(x => x.StartEvent == name);
            if (offer == null)
            {
                return;
            }

            // Offers count as the same when their ShopUid matches.
            bool exist = _activeOffers.Offers.Find(x => x.ShopUid == offer.ShopUid) != null;
            if (!exist)
            {
                offer.ActivateTime = DateTime.Now.Ticks;
                _iconPanelManager.AddButton(offer, OnButtonClick);
                _activeOffers.Offers.Add(offer);
                Save();
            }

            // && binds tighter than ||. EveryEvent offers open the window every time, and
            // OncePerLifetime offers open it only on the call that first activates them. Any other
            // type, or a repeated OncePerLifetime event, goes to SetIslandQuestComplete.
            if (offer.Type == TimeOffer.TimeOfferType.EveryEvent || offer.Type == TimeOffer.TimeOfferType.OncePerLifetime && !exist)
            {
                OpenWindow(offer);
            }
            else
            {
                SetIslandQuestComplete(offer.ShopUid);
            }
        }

        private void OpenWindow(TimeOffer offer)
        {
            TimeOffersGraphics.TimeOfferGraphic graphic = _graphics.Get(offer.ShopUid);
            // The window is placed under the UIHudController's transform and keeps its
            // prefab-local layout.
            TimeOfferWindow window = Object.Instantiate(graphic.Window, Object.FindObjectOfType<UIHudController>().transform, false);
            if (window == null)
            {
                Debug.LogError("а окошка то нету для " + offer.ShopUid);
                return;
            }
            
            window.SetOffer(offer);
            window.SetItems(_modernShop.GetRewards(offer.ShopUid));
            window.SetCostOnButton(_modernShop.GetCost(offer.ShopUid));
            
            // The window's injected members are filled in before Show.
            _di.InjectGameObject(window.gameObject);
            // Both callbacks close the window. Only the buy callback calls the shop, and
            // EndTimeOffer runs only when the shop invokes its completion callback.
            window.Listen(() => { CloseWindow(window); }, () =>
            {
                CloseWindow(window);
                _modernShop.Buy(offer.ShopUid, () =>
                {
                    EndTimeOffer(offer);
                });
            });
            window.Show();
        }

        private void SetIslandQuestComplete(string uid)
        {
            // Only the "traveler_set" offer fires "island.arrived". Because CloseWindow calls this
            // too, closing or buying that offer's window fires it as well.
            if (uid == "traveler_set")
            {
                _statisticsAdd.Fire("island.arrived", 1);
            }
        }

        private void CloseWindow(TimeOfferWindow window)
        {
            SetIslandQuestComplete(window.Offer.ShopUid);
            
            window.Unlisten();
            window.Hide();
            Object.Destroy(window.gameObject);
        }

        private void EndTimeOffer(TimeOffer offer)
        {
            // Removal is limited to EveryEvent offers whose remaining time is zero or less. The
            // type of the bought offer is not checked here.
            offer.ActivateTime = 0;
            DeleteOffers(TimeOffer.TimeOfferType.EveryEvent);
        }
        private void OnButtonClick(string uid)
        {
            TimeOffer offer = _activeOffers.Offers.Find(x => x.ShopUid == uid);
            if (offer == null)
            {
                return;
            }
            OpenWindow(offer);
        }

        private void Load()
        {
            // A fresh ActiveOffers is passed as the default value for the save key.
            _activeOffers = _dataService.GetObject(SAVE_KEY, new ActiveOffers());
        }

        private void CreateButtons()
        {
            _iconPanelManager.CreateButtons(_activeOffers.Offers, OnButtonClick);
        }

        public void Tick()
        {
        }

        public void DeleteAllOffers()
        {
            _activeOffers.Offers.Clear();
            Save();
        }
        private void DeleteOffers(TimeOffer.TimeOfferType type)
        {
            if (_activeOffers.Offers.Count == 0)
            {
                return;
            }

            _forDelete.Clear();
            // The first pass only collects indices. The second pass removes them.
            for (int i = 0; i < _activeOffers.Offers.Count; i++)
            {
                if (_activeOffers.Offers[i].Type == type && _activeOffers.Offers[i].GetRemainingTime() <= 0)
                {
                    _forDelete.Add(i);
                }
            }

            // Removing from the highest index down keeps the lower indices valid. For collected
            // indices [1, 3], entry 3 is removed first and then entry 1.
            for (int i = _forDelete.Count - 1; i >= 0; i--)
            {
                // The button is removed while the offer is still in the list, because the lookup
                // uses that offer's ShopUid.
                _iconPanelManager.RemoveButton(_activeOffers.Offers[_forDelete[i]]);
                _activeOffers.Offers.RemoveAt(_forDelete[i]);
            }
            
            // Storage is written only when at least one offer was removed.
            if (_forDelete.Count > 0)
            {
                Save();
            }
        }

        private void Save()
        {
            _dataService.SetObject(SAVE_KEY, _activeOffers);
            // SetObject stores the value in the data service, and Save then writes it out.
            _dataService.Save();
        }

        /// <summary>
        /// The list is wrapped in a serializable object so it can be stored under one key. The
        /// constructor makes sure Offers is never null for a new instance.
        /// </summary>
        [Serializable]
        private class ActiveOffers
        {
            public List<TimeOffer> Offers;

            public ActiveOffers()
            {
                Offers = new List<TimeOffer>();
            }
        }
    }
}
