/*
 * Window manager for the special offer purchase. Initialize fills the view from the IAP database
 * entry "special_offer", splitting its rewards into a coin amount and parallel item and amount
 * lists. Show hides the view and runs the close path. Listen wires the view's buy and close
 * buttons. Buying shows a loading indicator and calls the market proxy. On a completed response it
 * closes the window, opens the purchase-done popup, grants each reward, disables advertising and
 * notifies SpecialOfferStarter.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using Plugins.Extensions.Acme.Market.Controllers;
using Adrvertise;
using Containers.Controllers;
using DefaultNamespace;
using DG.Tweening;
using Dublons.Signals;
using InteractableInterface.Signals;
using Other;
using Other.UISupport;
using Quests.Signals;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Windows.Panels
{
    public class SpecialOfferManager : AbstractWindowManager, IInitializable
    {
        /// <summary>
        /// Provides the signal that opens the purchase-done popup with the bought goods.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PurchaseDonePopupManager, Goods> PurchaseDone;
			
            public Transitions(WindowsController window)
            {
                PurchaseDone = window.Window<PurchaseDonePopupManager, Goods>();
            }
        }

        private const string UID_SPECIAL_OFFER = "special_offer";

        private readonly UISpecialOffer _view;
        private readonly OnBack _onBack;
        private readonly IAPsDataBase _iaPsDataBase;
        private readonly Items _items;
        private readonly MarketProxy _marketController;
        private readonly Transitions _transitions;
        private readonly AdvertiseShow _advertise;
        private readonly DublonSignals _dublonSignals;
        private readonly AddItem _addItem;
        private readonly StackContainer _container;
        private readonly InventoryNext _inventoryNext;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly Survival.SpecialOfferModul.SpecialOfferStarter _specialOfferStarter;
        private readonly Loading _loading;
        private readonly Survival.SpecialOfferModul.SpecialOfferIconManager _specialOfferIconManager;
        private readonly UpdateInterfaceTree _updateInterface;
	
        public SpecialOfferManager(UISpecialOffer view,
            OnBack onBack,
            IAPsDataBase iaPsDataBase,
            Items items,
            MarketProxy marketController,
            Transitions transitions ,
            AdvertiseShow advertise, 
            DublonSignals dublonSignals,
            AddItem addItem,
            StackContainer container,
            InventoryNext inventoryNext,
            AnalyticsRaft analyticsRaft,
            Survival.SpecialOfferModul.SpecialOfferStarter specialOfferStarter,
            UpdateInterfaceTree updateInterfaceTree, Loading loading) : base(view)
        {
            
            _view = view;
            _onBack = onBack;
            _iaPsDataBase = iaPsDataBase;
            _items = items;
            _marketController = marketController;
            _transitions = transitions;
            _advertise = advertise;
            _dublonSignals = dublonSignals;
            _addItem = addItem;
            _container = container;
            _inventoryNext = inventoryNext;
            _analyticsRaft = analyticsRaft;
            _specialOfferStarter = specialOfferStarter;
            _loading = loading;
            _updateInterface = updateInterfaceTree;
            
            Debug.Log("Survival.Windows.Panels-----SpecialOfferManager===========>  "+_view.name);
        }
	
        public void Initialize()
        {
            RefreshData();
        }

        public override void Show()
        {
            Debug.Log("想要打开Survival.Windows.Panels-----SpecialOfferManager.Show===========>   ");
            // Show does not display the offer; it hides the view and goes through OnClose, so
            // analytics, back navigation and the delayed interface refresh still run.
            _view.gameObject.SetActive(false);
            OnClose();
        }

        private void RefreshData()
        {
            // Each getter looks the offer up again by the same uid, so the price, coins and lists
            // all come from one entry.
            _view.SetData(GetRealMoneyCost(UID_SPECIAL_OFFER),
                GetCoins(UID_SPECIAL_OFFER),
                GetItems(UID_SPECIAL_OFFER),
                GetAmountItem(UID_SPECIAL_OFFER));
        }


        private string GetRealMoneyCost(string iapUid)
        {
            return _marketController.Price(iapUid);
        }

        private string GetCoins(string iapUid)
        {
            var offer = _iaPsDataBase.Get(iapUid);
            
            // Returns the amount of the first reward whose product uid is "Dublon", or "0" when
            // the offer has none.
            foreach (var valuable in offer.Rewards)
            {
                if (valuable.Product.Uid == "Dublon")
                {
                    return valuable.Amount.ToString();
                }
            }

            return "0";
        }

        private List<Item> GetItems(string iapUid)
        {
            var offer = _iaPsDataBase.Get(iapUid);

            var items = new List<Item>();
            
            // Uses the same filter and order as GetAmountItem, so item i pairs with amount i in
            // the view.
            foreach (var valuable in offer.Rewards)
            {
                if (valuable.Product.Uid != "Dublon")
                {
                    items.Add(_items.Get(valuable.Product.Uid));
                }
            }

            return items;
        }

        private List<int> GetAmountItem(string iapUid)
        {
            var offer = _iaPsDataBase.Get(iapUid);

            var amounts = new List<int>();

            foreach (var valuable in offer.Rewards)
            {
                if (valuable.Product.Uid != "Dublon")
                {
                    amounts.Add(valuable.Amount);
                }
            }

            return amounts;
        }

        public override void Listen()
        {
            _view.Listen(OnBuy, OnClose);
        }

        private void OnBuy()
        {
            _analyticsRaft.ClickOnPurchseInSpecialOffer();
            // The loading indicator stays up until OnCompleteBuy stops it, on success or on
            // failure.
            _loading.Run();
            _marketController.Buy(UID_SPECIAL_OFFER, OnCompleteBuy);
        }

        private void OnFail()
        {
            if (_loading != null)
            {
                _loading.Stop();
            }
        }

        private void OnCompleteBuy(Goods buyGoods, Response response)
        {
            // Any response other than Complite only stops the loading indicator; nothing is
            // granted.
            if (response != Response.Complite)
            {
                OnFail();
                return;
            }
			
            _loading.Stop();
            // Back navigation closes this window before the purchase-done popup opens.
            _onBack.Fire();

            _transitions.PurchaseDone.Fire(buyGoods);
			
            foreach (var reward in buyGoods.Reward)
            {
                // Rewards with uid "nuclear_coins" go through the coin signal, tagged with the
                // offer uid. Any other reward is added to the inventory only if the container has
                // room for the full amount; otherwise InventoryNext is fired for it.
                if (reward.Product.Uid.Equals("nuclear_coins"))
                {
                    _dublonSignals.DublonAdd.Fire(reward.Amount, UID_SPECIAL_OFFER);
                }
                else if (_container.IsEnoughSpace(_items.Get(reward.Product.Uid).Uid, reward.Amount))
                {
                    _addItem.Fire(reward.Product.Uid, reward.Amount);
                }
                else
                {
                    _inventoryNext.Fire();
                }
            }

            // Once rewards are granted, ads are turned off and the starter is told of the
            // purchase.
            _advertise.DisableAdvertise();
            _specialOfferStarter.BuyOffer();
        }

        private void OnClose()
        {
            _analyticsRaft.CloseSpecialOffer();
            
            _onBack.Fire();

            // The interface refresh runs one second after the window closes.
            DOVirtual.DelayedCall(1f, () =>
            {
                _updateInterface.Fire();
                Debug.Log("[SpecialOfferManager] Update!!!");
            });
        }
        
        public override void Unlisten()
        {
            // The base listeners are removed first, then the view's button listeners.
            base.Unlisten();
            
            _view.Unlisten();
        }
    }
}
