/*
 * Runs the pause window. On Show, it hides three child elements by path, signals that the game is
 * paused, loads the current settings into the view, resets replace mode and shows an ad. The
 * view's handlers change and save settings, open popups, open links or load the "Map" scene. Hide
 * signals that the game is unpaused before the base window hides.
 */
using Survival.Views.UIView;
using DG.Tweening;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;
using Acme.Localization.Interfaces;
using Acme.Analytics;
using Acme.Localization.Enums;
using UnityEngine.SceneManagement;
using Other;
using DefaultNamespace;
using Construct.Replace.Signals;
using Setting.Models;

namespace Survival.Windows
{
    public class PauseManager : AbstractWindowManager
    {
        private readonly UIPauseView _view;
        private readonly OnBack _onBack;

        private readonly GameSettings _settings;
        private readonly Transitions _transitions;

        private readonly AnalyticsManager _analytics;
        private readonly PauseSettings _onPauseSettings;
        private readonly SocialButtonSettings _socialSettings;
        private readonly ILocalizationLanguage _language;
        private readonly Loading _loading;
        private readonly AdvertiseSplash _splash;
        private readonly ReplaceSignals _replaceSignals;
        private readonly DefaultNamespace.AdvertiseShow _advertise;

        private Tween _bannerWait;

        public PauseManager(
            UIPauseView view,
            OnBack onBack,
            GameSettings settings,
            ReplaceSignals replaceSignals,
            PauseSettings pauseSettings,
            Transitions transitions,
            AnalyticsManager analytics,
            SocialButtonSettings socialSettings,
            AdvertiseShow advertise,
            ILocalizationLanguage language,
            Loading loading) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _settings = settings;
            _transitions = transitions;
            _analytics = analytics;
            _socialSettings = socialSettings;
            _language = language;
            _loading = loading;
            _replaceSignals = replaceSignals;
            _onPauseSettings = pauseSettings;
            _advertise = advertise;
        }

        public override void Show()
        {
            
            Debug.Log("Survival.Windows----PauseManager==========>  "+_view.name);
             Debug.Log("buildIndex "+SceneManager.GetActiveScene().buildIndex);
              Debug.Log("parent "+_view.transform.parent.name);
            Debug.Log("parent11 "+_view.transform.parent.transform.childCount);
            // The paths are looked up from the view's root, and each matching object is
            // deactivated every time the window is shown.
            _view.transform.Find("Panel/Elements/SocialButtons").gameObject.SetActive(false);
            _view.transform.Find("Panel/Elements/Language").gameObject.SetActive(false);
            _view.transform.Find("Panel/Elements/RestorePurchase").gameObject.SetActive(false);
            Debug.Log("111111111111111111");
            // Pause is signalled as true here and as false again in Hide, so the two must stay
            // paired.
            _onPauseSettings.Fire(true);
            _view.SetVibration(_settings.Vibration);
            _view.SetGraphics(_settings.Graphics);
            // The settings store sensitivity 0.5 above the slider value. OnSensitivity adds the
            // 0.5 back, so a stored 0.8 shows as 0.3.
            _view.SetSensivity(_settings.Sensitivity - 0.5f);
            _view.SetVolume(_settings.Volume);
            _replaceSignals.ResetReplace.Fire();
            // The social button stays visible only while the current language is Russian.
            _view.SetVisibleVkontakteButton(_language.CurrentLanguage == Language.ru);
            // The ad call comes after the base window is shown.
            base.Show();
YAdsController.ShowInsert(1,"设置界面");
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnVolume, OnSensitivity, OnLanguage,
                OnVibrate, OnGraphics, OnRestoreP, OnNewGame, OnSocial, OnRateUs,OnMainMenu);
        }
        private void OnMainMenu()
        {
             // This asks for confirmation first. Only the Yes answer loads the map, and No does
             // nothing.
             var data = new YesNoPopupManager.Data()
            {
                YesAfter = false,
                GrayIcons = false,
                OnYes = OnGoMainMenu,
                OnNo = null,
                Uid = "MainMenu"
            };
            _transitions.YesNo.Fire(data);
        }
        
      private void OnGoMainMenu()
       {
            _loading.LoadScene("Map");
        }

        private void OnRateUs()
        {
            Application.OpenURL("market://details?id=com.example.game");
            _analytics.Event("press_rate_us");
        }

        private void OnSocial(string id)
        {
            // The click is logged with the social id under "url" before the link from the social
            // settings is opened.
            _analytics.Event("social.in_pause_click", new System.Collections.Generic.Dictionary<string, object>
            {
                ["url"] = id
            });
            Application.OpenURL(_socialSettings.GetUrl(id));
        }

        public override void Hide(System.Action onComplete)
        {
            _onPauseSettings.Fire(false);
            base.Hide(onComplete);
        }

        private void OnRestoreP()
        {
            _transitions.Alert.Fire("RestorePurchases");
        }

        private void OnGraphics()
        {
            // The settings switch the graphics value and return the new one, which the view then
            // shows. Vibration works the same way.
            _view.SetGraphics(_settings.SetGraphics());
        }

        private void OnVibrate()
        {
            _view.SetVibration(_settings.SetVibration());
        }

        private void OnClose()
        {
            // Settings are written only when the window is closed through this handler, before the
            // back signal fires.
            _settings.Save();
            _onBack.Fire();
        }

        private void OnNewGame()
        {
            _transitions.NewGame.Fire();
        }

        private void OnLanguage()
        {
            _settings.NextLanguage();
        }

        private void OnSensitivity(float value)
        {
            // This undoes the 0.5 offset applied in Show. A slider value of 0.3 is stored as 0.8.
            _settings.Sensitivity = value + 0.5f;
        }

        private void OnVolume(float value)
        {
            _settings.Volume = value;
        }

        /// <summary>
        /// This holds the signals that open the attention alert, the new game window and the yes/no
        /// popup.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertAttentionPopupManager, string> Alert;
            public readonly OpenSignal<NewGameManager> NewGame;
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNo;

            public Transitions(Acme.Gui.Controllers.WindowsController windows)
            {
                Alert = windows.Window<AlertAttentionPopupManager, string>();
                NewGame = windows.Window<NewGameManager>();
                YesNo = windows.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }
    }
}
