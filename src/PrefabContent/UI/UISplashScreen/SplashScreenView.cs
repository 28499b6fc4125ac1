/*
 * Runs once at launch: Start records launch statistics and session analytics, makes sure an ads
 * controller object exists, and updates the stored game-start counter. Update fills the loader bar
 * with elapsed time. Once _pause seconds have passed since Start, it loads the "Map" scene, clears
 * the first-run flag and disables itself, so the load is requested only once.
 */
namespace Survival.Views
{
    using Acme.Analytics;
    using Acme.Localization.Controllers;
    using Adrvertise;
    using Advertising;
    using Advertising.Enums;
    using Acme.Cloud.DataService.Interfaces;
    using LoadLevelManager;
    using Statistics;
    using Statistics.Signals;
    using Survival.Controllers;
    using Survival.SpecialOfferModul;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class SplashScreenView : MonoBehaviour
    {
        #region Serilize Fields

        [SerializeField] private Text _labelVersion;
        [SerializeField] private Slider _loader;
        /// <summary>
        /// Delay in seconds before the map loads, and also the loader's maximum value.
        /// </summary>
        [SerializeField] private float _pause = 0.1f;

        private float _time;
        private float _fill;
        private const string SAVE_VERSION = "save.version.game";
        private const string SUBSCRIPTION_KEY = "Subscription.premium";
        private const string ADV_SAVE_KEY = "advertise.disable";
        private const string IS_FIRST_RUN = "is.first.run";

        #endregion

        #region Inject

        [Inject] private AnalyticsManager _analitics;
        [Inject] private StatisticsManager _statistics;
        [Inject] private StatisticsInc _statisticsInc;
        [Inject] private LevelManager _levelManager;
        [Inject] private LocalizationManager _localization;
        [Inject] private PlayerManager _playerManager;
        [Inject] private StatisticsAdd _statisticsAdd;
        [Inject] private IDataService _dataService;
        [Inject] private AnalyticsRaft _analyticsRaft;
        [Inject] private AdvertiseManager _advertise;

        #endregion

        #region Unity Methods

        private void Start()
        {
            Debug.Log("Survival.Views-----SplashScreenView============>  " + gameObject.name);
            // The ads controller is created only when no object named "AndroidCallUnity" exists,
            // so relaunching this scene does not duplicate it.
            if (!GameObject.Find("AndroidCallUnity"))
                new GameObject() { name = "AndroidCallUnity"}.AddComponent<YAdsController>();

            _statisticsInc.Fire("player.gameLaunch");
            // A new player gets both "game.session.start" and "game.session.continue"; a returning
            // player gets only the second.
            if (_playerManager.IsNewPlayer)
                _analitics.Event("game.session.start");
            _analitics.Event("game.session.continue");
            _time = Time.time;
            _analyticsRaft.SplashScreenStart();
            // Setting the slider's maximum to the pause makes the bar full exactly when the load
            // is due, since Update adds seconds to it.
            _loader.maxValue = _pause;
            _loader.value = 0;
            _analyticsRaft.PlayerInGameRetention();
            _labelVersion.text = "";
            // The counter is 0 on the first launch and goes up by one on each launch after that.
            if (!_dataService.Has(SpecialOfferStarter.GAME_STARTED_COUNT))
            {
                _dataService.SetInt(SpecialOfferStarter.GAME_STARTED_COUNT, 0);
            }
            else
            {
                _dataService.SetInt(SpecialOfferStarter.GAME_STARTED_COUNT, _dataService.GetInt(SpecialOfferStarter.GAME_STARTED_COUNT) + 1);
            }
            _statisticsAdd.Fire("player.gameStart", 1d);
            // Resets the interstitial count to 0, but only when the key already exists.
            if (_dataService.Has("show.count.interstitial"))
                _dataService.SetInt("show.count.interstitial", 0);
        }

        /// <summary>
        /// When a saved version exists and differs from the running one, it records the new and old
        /// versions on PlayerManager and saves the new one. Otherwise, including when no version
        /// was ever saved, IsGameUpdate is "No" and nothing is written.
        /// </summary>
        private void CheckUpdateGame()
        {
            if (_dataService.Has(SAVE_VERSION) && _dataService.GetString(SAVE_VERSION) != Application.version)
            {
                _playerManager.IsGameUpdate = Application.version;
                _playerManager.OldVersion = _dataService.GetString(SAVE_VERSION);
                _dataService.SetString(SAVE_VERSION, Application.version);
            }
            else
                _playerManager.IsGameUpdate = "No";
        }

        /// <summary>
        /// Writes false to the first-run flag, so later reads of IS_FIRST_RUN see a returning
        /// player.
        /// </summary>
        private void ShowInterstitial()
        {
            _dataService.GetBool(IS_FIRST_RUN, true);
            _dataService.SetBool(IS_FIRST_RUN, false);
        }

        private void OnFS(Result result)
        {
        }

        private void Update()
        {
            // _fill keeps growing past the maximum, but the slider shows at most _pause.
            _loader.value = _fill += Time.deltaTime;
            if (Time.time - _time > _pause)
            {
                _levelManager.LoadAsyncScene("Map");
                ShowInterstitial();
                this.enabled = false;
            }
        }

        #endregion
    }
}
