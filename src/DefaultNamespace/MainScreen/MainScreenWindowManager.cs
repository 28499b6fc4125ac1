/*
 * Controller for MainScreenWindow that decides whether sandbox mode is available, handles the
 * premium and sandbox purchase callbacks, and starts the game scene. Show attaches the shared side
 * panel to the view, sets the sandbox button state and refreshes premium before the base show;
 * Listen hands the view its four callbacks. Sandbox access comes from player progress saved under
 * the "Player" key or from a stored purchase flag.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Map;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Survival.Models;
using Acme.Helpers;
using Acme.Cloud.DataService.Interfaces;
using Other;
using Save.Models;
using Save;

namespace DefaultNamespace.MainScreen
{
    public class MainScreenWindowManager : AbstractWindowManager
    {
        /// <summary>
        /// Data service key whose presence alone marks the sandbox as bought; IsSandboxBuy checks
        /// Has, not the stored value.
        /// </summary>
        const string SAVE_SANDBOX_KEY = "save.sandbox.key";

        private readonly MainScreenWindow _view;
        private readonly SidePanelManager _sidePanel;
        private readonly MyVideoPlayer _videoPlayer;
        private readonly Loading _loading;
        private readonly IDataService _dataService;
        private readonly SubscriptionManager _subscriptionManager;

        public MainScreenWindowManager(MainScreenWindow view, SidePanelManager sidePanel,
            MyVideoPlayer videoPlayer, Loading loading, SubscriptionManager subscriptionManager,
            IDataService dataService) : base(view)
        {
            _view = view;
            _sidePanel = sidePanel;
            _videoPlayer = videoPlayer;
            _loading = loading;
            _dataService = dataService;
            _subscriptionManager = subscriptionManager;
        }

        private void OnPremium()
        {
            // Always requests the weekly period; the outcome is delivered to OnPremiumBuySuccess.
            _subscriptionManager.SubscribePremium(SubscriptionManager.SubscriptionPeriod.WEEK, OnPremiumBuySuccess);
            Debug.Log("Premium");
        }

        private void OnPremiumBuySuccess(Acme.Market.Subscription subscription, Acme.Market.Response response)
        {
            // Any response other than SUCCESS leaves the premium panel open and unchanged.
            if(response != Acme.Market.Response.SUCCESS) return;
            
            _view.ShowPremiumWindow(false);
            _view.PremiumRefresh();
        }

        /// <summary>
        /// Stores the purchase flag, closes the sandbox panel and switches the view to the start
        /// button, with no store call in between.
        /// </summary>
        private void OnBuySandbox()
        {
            Debug.Log("Buy sandbox");
            OnSandboxBuySuccess();
            _view.ShowSandboxWindow(false);
            _view.EnableSandboxButton(true);
        }

        private void OnSandboxBuySuccess()
        {
            SetSandboxBuy();
        }
        
        public override void Show()
        {
            _sidePanel.Attach(_view.transform);
            _view.SetSidePanel(_sidePanel);
            _view.EnableSandboxButton(IsSandboxActivate());
            _view.PremiumRefresh();
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnPlay, OnSandbox, OnPremium, OnBuySandbox);
            _sidePanel.Listen();
        }

        /// <summary>
        /// Repeats the access check; when allowed, the menu hides and the static SandboxEnabled is
        /// set before the Game scene loads, so the scene can read which mode to run.
        /// </summary>
        private void OnSandbox()
        {
            if (IsSandboxActivate() == false)
            {
                return;
            }

            Hide();
            SaveGameManager.SandboxEnabled = true;
            LoadGameLevel();
        }

        /// <summary>
        /// Clears SandboxEnabled and loads the Game scene only when the video player invokes the
        /// callback.
        /// </summary>
        private void OnPlay()
        {
            Hide();
            SaveGameManager.SandboxEnabled = false;
            _videoPlayer.ShowVideo(LoadGameLevel);
        }

        private void LoadGameLevel()
        {
            _loading.LoadScene("Game");
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _sidePanel.Unlisten();
        }

        private bool IsSandboxActivate()
        {
            PlayerJson json = _dataService.GetObject<PlayerJson>(SettingsPrefs.GetKey("Player"));
            // && binds before ||, so this is (record exists and Level >= 9) or bought: a level 9
            // player has access without buying, a level 3 player only with the purchase key, and
            // missing player data falls back to the purchase check alone.
            return json != null && json.Level >= 9 || IsSandboxBuy();
        }

        private bool IsSandboxBuy()
        {
            return _dataService.Has(SAVE_SANDBOX_KEY);
        }

        private void SetSandboxBuy()
        {
            _dataService.SetBool(SAVE_SANDBOX_KEY, true);
        }
    }
}
