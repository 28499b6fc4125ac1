/*
 * Asks the player to confirm a fresh start in a yes/no popup and then performs it. Listen fills
 * the popup with localized question and attention text and grey styling; yes runs OnNewGame and no
 * goes back. In sandbox mode a new game only clears built structures and reloads the "Game" scene.
 * Otherwise it resets the player record, selects the hook, and wipes offers, quests, data service
 * contents, characteristics and effects. It then saves and reloads the scene. The static Money
 * field keeps the dublon count from before the reset when it was above the starting amount.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;
using Zenject;
using Acme.Localization.Controllers;
using Save;
using Save.Models;
using Acme.Cloud.DataService.Interfaces;
using Adrvertise;
using Survival.Controllers;
using Construct.Controllers;
using Other;
using Containers.Controllers;
using Survival.Widgets;
using Statistics;
using Quests;
using Survival.Scales.Interfaces;
using Survival.Scales;
using DefaultNamespace;
using Save;
using Survival.Windows.Panels;
using Survival.Models;
using Things.Models;
using UnityEngine.SceneManagement;

namespace Survival.Windows
{
    public class NewGameManager : AbstractWindowManager
    {
        /// <summary>
        /// Static, so it survives the scene reload that OnNewGame starts. It starts at -1, and
        /// OnNewGame overwrites it only when the player holds more dublons than the starting
        /// amount.
        /// </summary>
        public static int Money = -1;
        readonly YesNoPopup _view;
        readonly OnBack _onBack;
        readonly LocalizationManager _localization;
        readonly PlayerManager _playerManager;
        readonly AnalyticsRaft _analytics;
        readonly IDataService _dataService;
        readonly Builder _builder;
        readonly QuestsNewManager _questNewManager;
        readonly StartIngridients _startIngridients;
        readonly Loading _loading;
        readonly StackContainer _stackContainer;
        readonly StatisticsManager _statisticsManager;
        readonly EventQuestStarter _eventQuestStarter;
        readonly QuestManager _questManager;
        readonly ICharacteristicManager _characteristicsManager;
        readonly EffectsManager _effectsManager;
        private readonly DefaultNamespace.TimeOffers.TimeOffersManager _timeOffersManager;

        public NewGameManager(YesNoPopup view, OnBack onBack,
                              LocalizationManager localization, PlayerManager playerManager, AnalyticsRaft analytics, IDataService dataService, Builder builder,
                              QuestsNewManager questNewManager, StartIngridients startIngridients,
                              Loading loading,
                              EventQuestStarter eventQuestStarter, QuestManager questManager,
                              StackContainer stackContainer,
                              StatisticsManager statisticsManager, ICharacteristicManager characteristicsManager,
                              EffectsManager effectsManager,
                              DefaultNamespace.TimeOffers.TimeOffersManager timeOffersManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _playerManager = playerManager;
            _analytics = analytics;
            _dataService = dataService;
            _builder = builder;
            _questNewManager = questNewManager;
            _loading = loading;
            _stackContainer = stackContainer;
            _statisticsManager = statisticsManager;
            _startIngridients = startIngridients;
            _eventQuestStarter = eventQuestStarter;
            _questManager = questManager;
            _characteristicsManager = characteristicsManager;
            _effectsManager = effectsManager;
            _timeOffersManager = timeOffersManager;
        }

        public override void Listen()
        {
            string description = _localization.Get("Popups.Alert.Attention");
            string question = _localization.Get("Popups.NewGame");
            _view.Listen(OnNewGame, OnClose);
            _view.Refresh(question, description);
            _view.SetGrayButtons(true);
            _view.SetNoGreen(true);
        }

        void OnNewGame()
        {
            // Sandbox skips every player reset step; only built structures are cleared before the
            // scene reload.
            if (SaveGameManager.SandboxEnabled)
            {
                _builder.Clear();
                _loading.LoadScene("Game");
                return;
            }

            // Marks the player record as a dead player with a new-game respawn, empties the saved
            // items and sets the level to 0; _playerManager.Save later writes these values.
            PlayerJson playerJson = _playerManager.GetPlayerJson();
            playerJson.RespawnType = RespawnType.NewGame;
            playerJson.IsDie = true;
            playerJson.SavedItems = new System.Collections.Generic.List<Ingredient>();
            playerJson.Level = 0;

            // The hook is selected before quests, data and characteristics are cleared below.
            SelectHook();

            _timeOffersManager.DeleteAllOffers();

            _analytics.PlayerRespawn(RespawnType.NewGame);
            _analytics.DeleteIslands();

            _builder.Clear();
            _questManager.Clear();
            _questNewManager.Clear();
            _eventQuestStarter.Clear();
            QuestManager.IsNowSuperboxQuestActive = null;
            // Dublons are read before _dataService.Clear. With 500 dublons and a start amount of
            // 100, Money becomes 500; with 100 or fewer, Money keeps whatever value it had.
            if (playerJson.Dublon > _startIngridients.StartDublons)
                Money = playerJson.Dublon;

            // Runs after every read of the old state that this method needs.
            _dataService.Clear();
            _characteristicsManager.New();
            _effectsManager.ClearAll();

            // The player save, the tutorial await index of 0 and the data service save all come
            // after the clear, so the clear does not wipe them.
            _playerManager.Save();
            _dataService.SetInt(TutorialManager.AWAIT_INDEX,0);
            _dataService.Save();

            _loading.LoadScene("Game");
        }

        void SelectHook()
        {
            // If the hook cannot be selected, the error is only logged and the reset goes on.
            try
            {
                _stackContainer.Select(new ThingType("Hook"));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Крюка нету..");
            }
        }

        void OnClose()
        {
            _onBack.Fire();
        }
    }
}
