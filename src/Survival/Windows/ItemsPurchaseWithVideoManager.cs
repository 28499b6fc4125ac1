/*
 * A popup shown when resources are short for a set of ingredients, offering to pay coins, watch a
 * video or visit the bank. Open stores the two callbacks, sets the cost and ingredient cells,
 * hides the video button and sets a fixed description. Coins and video both go back first, then
 * invoke their stored callback if it is non-null. Shop opens the bank window on "Resources"
 * without closing this popup.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;

namespace Survival.Windows
{
    public class ItemsPurchaseWithVideoManager : AbstractWindowManager, IOpen<ItemsPurchaseWithVideoManager.Data>, IPopUp
    {
        public class Data
        {
            public int Cost;
            public List<Ingredient> Items;
            /// <summary>
            /// Both callbacks default to no-ops, so a caller may set just one.
            /// </summary>
            public Action OnCoins = () => { };
            public Action OnVideo = () => { };
        }

        public class Transitions
        {
            public readonly OpenSignal<BankManager, string> Bank;
            public readonly OnBack OnBack;
            
            public Transitions(
                WindowsController windowsController,
                OnBack onBack)
            {
                Bank = windowsController.Window<BankManager, string>();
                OnBack = onBack;
            }

        }
        
        private readonly UIItemPurchseWithVideoPopup _view;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;

        private Action _onCoins;
        private Action _onVideo;
        
        public ItemsPurchaseWithVideoManager(UIItemPurchseWithVideoPopup view, Transitions transitions, LocalizationManager localization)
            : base(view)
        {
            _view = view;
            _localization = localization;
            _transitions = transitions;
            Debug.Log("Survival.Windows---ItemsPurchaseWithVideoManager=======>  " + _view.name);
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnCoins, OnClose, OnShop);
        }

        private void OnClose()
        {
            _transitions.OnBack.Fire();
        }

        public void Open(Data data)
        {
            Debug.Log("Survival.Windows---ItemsPurchaseWithVideoManager=======>  " + _view.name);
            _onCoins = data.OnCoins;
            _onVideo = data.OnVideo;
            _view.SetCost(data.Cost);
            _view.SetCells(data.Items);
            _view.SetVisibleVideoButton(false);
            // The description comes from a fixed string literal, not from a localization lookup.
            _view.SetDescription("资源不足！");
        }

        private void OnShop()
        {
            // The bank opens on its "Resources" page while this popup stays open.
            _transitions.Bank.Fire("Resources");
        }

        private void OnVideo()
        {
            _transitions.OnBack.Fire();
            // The null check lets callers clear OnVideo explicitly without a throw when the button
            // is pressed.
            if (_onVideo != null)
            {
                _onVideo();
            }
        }

        private void OnCoins()
        {
            _transitions.OnBack.Fire();
            if (_onCoins != null)
            {
                _onCoins();
            }
        }
    }
}
