/*
 * Runs the game-over respawn window. Show fills one button and panel per entry in
 * RespawnsSettings, pricing video entries at 0, Dublon entries at their configured cost and other
 * types at -1. Each panel also shows the status values and item counts read from saved data.
 * Listen connects the view's buttons, and every click first deletes the saved day counter. A Free
 * choice saves the player and, from the GameOver scene, hides the window and loads Game. A Dublon
 * choice asks DublonSignals to subtract the cost, and on success it saves and loads Game.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DefaultNamespace;
using DefaultNamespace.Survival.GameOver;
using Dublons.Signals;
using LoadLevelManager;
using Save;
using Save.Models;
using Survival.Controllers;
using Survival.GameOver;
using Survival.Models;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Survival.Windows 
{
public class RespawnWindowManager : AbstractWindowManager, IRootWindow
{
    /// <summary>
    /// Holds the windows this manager can open; here only the bank window, which takes a string
    /// argument.
    /// </summary>
    public class Transitions
    {
        public readonly OpenSignal<BankManager, string> Bank;

        public Transitions(WindowsController window)
        {
            Bank = window.Window<BankManager, string>();
        }
    }

    private readonly RespawnWindowView _view;
    private readonly Transitions _transitions;
    private readonly PlayerManager _playerManager;
    private readonly LevelManager _levelManager;
    private readonly AnalyticsManager _analytics;
    private readonly StatusesSettings _statusesSettings;
    private readonly LocalizationManager _localization;
    private readonly AdvertiseShow _advertise;
    private readonly DublonSignals _dublonSignals;
    private readonly IDataService _dataService;
    private PlayerJson _player;

    private int _deathCount;

    private bool _noNeedVideoEnd;

    /// <summary>
    /// Guards SwapPanels so panels 1 and 2 are swapped only on the first Show; a second swap would
    /// undo the first.
    /// </summary>
    private bool _isSwapped;


    public RespawnWindowManager(RespawnWindowView view,
        Transitions transitions,
        PlayerManager playerManager,
        AdvertiseShow advertise,
        LevelManager levelManager,
        IDataService dataService,
        DublonSignals dublonSignals,
        AnalyticsManager analytics,
        StatusesSettings statusesSettings,
        LocalizationManager localization) : base(view)
    {
        _view = view;
        _transitions = transitions;
        _playerManager = playerManager;
        _levelManager = levelManager;
        _analytics = analytics;
        _statusesSettings = statusesSettings;
        _localization = localization;
        _dublonSignals = dublonSignals;
        _advertise = advertise;
        _dataService = dataService;
        
        Debug.Log("Survival.Windows----RespawnWindowManager==========>  " + _view.name);
    }

    public override void Show()
    {
        // The view stays hidden while its buttons and panels are filled and is shown again just
        // before base.Show.
        _view.gameObject.SetActive(false);
        
        SwapPanels();


        _noNeedVideoEnd = false;
        _player = _playerManager.GetPlayerJson();
        _view.SetPlayerDublon(_player.Dublon);
        // Clears any earlier choice; the Free and Dublon handlers set it again before saving.
        _player.RespawnType = RespawnType.None;

        for (var index = 0; index < _statusesSettings.RespawnsSettings.Length; index++)
        {
            // Types other than Video and Dublon, such as Free, keep -1.
            var cost = -1;

            switch (_statusesSettings.RespawnsSettings[index].Type)
            {
                case RespawnType.Video:
                {
                    cost = 0;
                    break;
                }
                case RespawnType.Dublon:
                {
                    cost = _statusesSettings.RespawnsSettings[index].DublonCost;
                    break;
                }
                default:
                {
                    break;
                }
            }

            _view.SetButton(index, cost);

            var hunger = _statusesSettings.RespawnsSettings[index].Hunger;
            var thirst = _statusesSettings.RespawnsSettings[index].Thirst;
            // Health is a fraction: 0.5 shows as "50% " followed by the localized text.
            var health = _statusesSettings.RespawnsSettings[index].Health * 100 + "% "
                         + _localization.Get("GameOver", "Description7");
            // Video entries show the 5-cell inventory count and others the full inventory count;
            // each GetItemsForGameOver call rereads saved data.
            var description = _statusesSettings.RespawnsSettings[index].Type == RespawnType.Video ? _localization.Get("GameOver", "Description6") + " (" + GetItemsForGameOver().InInventory5Cells + _localization.Get("Text", "Pieces") + ")" : _localization.Get("GameOver", "Description4") + " (" + GetItemsForGameOver().InInventory + _localization.Get("Text", "Pieces") + ")";
            var chestDescription = _localization.Get("GameOver", "Description5") + " (" + GetItemsForGameOver().InChest + _localization.Get("Text", "Pieces") + ")";

            _view.SetPanel(index, hunger, thirst, health, description, chestDescription);
        }

        _view.gameObject.SetActive(true);
        base.Show();
    }
    
    
    private void  SwapPanels()
    {
        if(_isSwapped)
            return;
        
        _view.SwapPanelsPosition(1, 2);
        _isSwapped = true;
    }

    public override void Listen()
    {
        _view.Listen(OnButtonClick, OnBank);
    }

    private void OnButtonClick(int index)
    {
        // Runs before the type switch, so the day counter is deleted for every click, whatever the
        // type.
        _dataService.Delete("days.in.game");
        switch (_statusesSettings.RespawnsSettings[index].Type)
        {
            case RespawnType.Free:
            {
                OnNewGame();
                break;
            }
            case RespawnType.Video:
            {
                OnVideo();
                break;
            }
            case RespawnType.Dublon:
            {
                OnDublon(_statusesSettings.RespawnsSettings[index].DublonCost);
                break;
            }
        }
    }

    private void OnNewGame()
    {
        _player.RespawnType = RespawnType.Free;
        SavePlayer();

        var param = new Dictionary<string, object>
        {
            {"type", "Free"}
        };
        
        _analytics.Event("player.respawn", param);
        
        // Tutorial resume index: 13 once the tutorial is done, otherwise 0.
        _dataService.SetInt("Tutorial.Await.Index", Quests.EventQuestStarter.TutorialDone ? 13 : 0);
        
        Next();
    }

    private void Next()
    {
        // Outside the GameOver scene, a free respawn is saved and logged but the window stays
        // open.
        if(SceneManager.GetActiveScene().name != "GameOver")
            return;
        
        _noNeedVideoEnd = true;
        _view.Unlisten(); 
        Debug.Log("Hide banner in Next");
        _advertise.HideBanner();
        // StartNew is handed to Hide as its callback; it loads the Game scene.
        Hide(StartNew);
    }

    private void StartNew()
    {
        _levelManager.LoadScene("Game");
    }

    private void OnDublon(int cost)
    {
        // On success OnEnough continues to the game; on failure the Dublon button is blocked.
        // "resurrection" is passed along with the cost.
        _dublonSignals.DublonSubtract.Fire(cost, OnEnough,
            () => { _view.BlockedButton(ButtonWithCost.CostType.Dublon); }, "resurrection");
    }

    private void OnEnough()
    {
        _view.DisableButton(ButtonWithCost.CostType.Dublon);
        Debug.Log("Hide banner in OnDublon");
        _advertise.HideBanner();

        _player.RespawnType = RespawnType.Dublon;
        var param = new Dictionary<string, object>
        {
            {"type", "Dublon"}
        };

        _analytics.Event("player.respawn", param);
        
        // Unlike the free path, this loads Game directly, with no scene check and no Hide.
        GoToGame();
    }

    private void OnVideo()
    {
    }
    
    private void SavePlayer()
    {
        // IsDie is set on every save made from this window, for both free and paid respawns.
        _player.IsDie  = true;
        _playerManager.SaveData(_player);
    }

    private void GoToGame()
    {
        SavePlayer();
        _levelManager.LoadScene("Game");
    }
    
    public ScoreItemsForGameOver.ItemsForGameOver GetItemsForGameOver()
    {
        // Falls back to a new, empty item set when nothing is saved under the key, so the counts
        // show the type's defaults.
        var itemsAmount = _dataService.GetObject<ScoreItemsForGameOver.ItemsForGameOver>
            ("saved.items.quantity.for.game.over", null) ?? new ScoreItemsForGameOver.ItemsForGameOver();
        return itemsAmount;
    }

    private void OnBank()
    {
        _transitions.Bank.Fire("Money");
    }
    private void OnVideoComplete()
    {
    }
}

}
