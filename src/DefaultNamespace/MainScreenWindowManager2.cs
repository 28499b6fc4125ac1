/*
 * Controller for MainScreenWindow2, the main menu variant without in-window premium and sandbox
 * panels. Constructing it subscribes to the premium-change and level-unload signals, and
 * OnUnloadLevel drops both subscriptions, its own included, so the handlers run only until the
 * first unload. Show picks the play label from a saved video flag, sets the sandbox button, logs
 * the menu impression and requests an interstitial ad; Listen wires the play and sandbox
 * callbacks. Sandbox access here comes from an active premium subscription or the saved player
 * level.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Save;
using Save.Models;
using Survival;
using Survival.Models;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Acme.Helpers;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using DefaultNamespace;
using DefaultNamespace.MainScreen;
using Adrvertise;
using Installers;
using LoadLevelManager.Signals;
using MainScreen;
using Other;
using Survival.Map;
using Survival.Windows.Panels;
using UnityEngine.SceneManagement;
using Scene = UnityEngine.SceneManagement.Scene;

namespace MainScreen
{
    public class MainScreenWindowManager2 : AbstractWindowManager
    {
        private readonly MainScreenWindow2 _view;
        private readonly SidePanelManager _sidePanel;
        private readonly MyVideoPlayer _videoPlayer;
        private readonly Loading _loading;
        private readonly IDataService _dataService;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsRaft _analytics;
        private readonly Installers.OnGetPremium _onGetPremium;
        private readonly UnloadLevel _unloadLevel;
        private readonly Transitions _transitions;
        private bool _isInterstitialShowed;

        public MainScreenWindowManager2(
            MainScreenWindow2 view, 
            SidePanelManager sidePanel,
            MyVideoPlayer videoPlayer, 
            Loading loading, 
            IDataService dataService,
            LocalizationManager localization,
            AnalyticsRaft analytics,
            OnGetPremium onGetPremium, 
            UnloadLevel unloadLevel, 
            Transitions transitions) : base(view)
        {
            _view = view;
            _sidePanel = sidePanel;
            _videoPlayer = videoPlayer;
            _loading = loading;
            _dataService = dataService;
            _localization = localization;
            _analytics = analytics;
            _onGetPremium = onGetPremium;
            _unloadLevel = unloadLevel;
            _transitions = transitions;
            // Subscribed in the constructor rather than in Listen, so premium changes reach the
            // view even while it is not listening.
            _onGetPremium.Listen(OnGetPremium);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        public override void Show()
        {
            Debug.Log("MainScreen---MainScreenWindowManager2.Show=============>  " + _view.name);
            _view.EnableSandboxButton(IsSandboxActivate());

            // Only the key's presence decides the label: absent gives "StartNewGame", present
            // gives "Resume"; SetPlayButtonName then upper-cases it.
            bool isVideoUsed = _dataService.Has("my.video.showed");
            _view.SetPlayButtonName(isVideoUsed == false
                ? _localization.Get("Interface", "StartNewGame")
                : _localization.Get("Interface", "Resume"));

            // The base show runs after the view is configured and before the analytics event and
            // the ad request.
            base.Show();

            _analytics.StartQuest("mainmenu_show");

            YAdsController.ShowInsert(1, "主界面");
        }

        public override void Listen()
        {
            _view.Listen(OnPlay, OnSandbox);
            _sidePanel.Listen();
            ShowPrivacy();
        }

        private void ShowPrivacy()
        {
            Debug.Log("MainScreen---MainScreenWindowManager2.ShowPrivacy=============>  " + _view.name);
            _dataService.SetBool("IsPermissionShow", true);
            _dataService.Save();
            bool isPrivacyShowed = _dataService.GetBool("IsPermissionShow");
            bool isPremiumShowed = _dataService.GetBool("IsPremiumShow");
            if (isPrivacyShowed == false)
            {
                _transitions.Privacy.Fire();
                return;
            }
        }

        /// <summary>
        /// Same check that sets the button look, so a click on the grayed button does nothing; on
        /// start, the SandboxStart analytics event is sent before loading.
        /// </summary>
        private void OnSandbox()
        {
            if (IsSandboxActivate() == false)
            {
                return;
            }

            Hide();
            SaveGameManager.SandboxEnabled = true;
            _analytics.SandboxStart();
            LoadGameLevel();
        }

        /// <summary>
        /// Logs the click, clears SandboxEnabled so the game starts in survival mode, and loads
        /// only after the video callback.
        /// </summary>
        private void OnPlay()
        {
            Hide();
            _analytics.StartQuest("mainmenu_survival_click");
            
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

        /// <summary>
        /// Updates the button only while the active scene is "Map" and the view still exists; the
        /// state is applied as is, so losing premium grays the button even for a level 9 player
        /// until the next Show recomputes access.
        /// </summary>
        private void OnGetPremium(bool state)
        {
            if (SceneManager.GetActiveScene().name == "Map" && _view != null && _view.gameObject != null)
                _view.EnableSandboxButton(state);
        }

        /// <summary>
        /// Removes this handler from inside its own call; after the first unload neither signal
        /// reaches this manager.
        /// </summary>
        private void OnUnloadLevel()
        {
            _unloadLevel.Unlisten(OnUnloadLevel);
            _onGetPremium.Unlisten(OnGetPremium);
        }
        
        /// <summary>
        /// Premium decides first; otherwise the player record must exist with Level &gt;= 9, so
        /// level 8 gives false and level 9 gives true.
        /// </summary>
        private bool IsSandboxActivate()
        {
            if (SubscriptionManager.IsPremium)
                return true;
            
            PlayerJson json = _dataService.GetObject<PlayerJson>(SettingsPrefs.GetKey("Player"));
            return json != null && json.Level >= 9;
        }

        /// <summary>
        /// Holds open signals for windows reachable from the main menu, fetched from the
        /// WindowsController once at construction; firing Privacy opens the PrivacyUpdateManager
        /// window.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<Survival.Windows.PrivacyUpdateManager> Privacy;
            public readonly OpenSignal<PremiumManager> Premium;

            public Transitions(WindowsController window)
            {
                Privacy = window.Window<Survival.Windows.PrivacyUpdateManager>();
                Premium = window.Window<PremiumManager>();
            }
        }
    }
}
