/*
 * Window for a chest that grants dublons after a rewarded video. The reward is fixed at 3 in the
 * constructor and shown as text each time the window starts listening. A finished video removes
 * the drop container and adds the amount to the saved player's dublon balance. It also shows a HUD
 * pickup notice with the coin chest sprite, records statistics, resets the screen state and
 * destroys the current container. The window goes back whatever the result.
 */
using Survival.Views;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using System;
using Advertising;
using DefaultNamespace;
using DropContainers;
using Installers;
using Statistics.Signals;
using Survival.Signals;
using Survival.Views.UIView;
using Acme.Localization.Controllers;
using Containers.Models;
using Save;
using Survival.Views.PrimitiveView.Models;
using Other.UISupport;

namespace Survival.Windows
{
    public class DublonChestOpenManager : AbstractWindowManager
    {
        private readonly UIDublonChestOpenView _view;
        private readonly Transitions _transitions;
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsInc _statisticsInc;
        private readonly ScreenStateChange _stateChange;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly SaveGameManager _saveGame;
        private readonly UIHudControlsPanel _uiHud;
        private readonly LocalizationManager _localization;
        private readonly DropContainerManager _containerManager;
        private readonly RemoveDropContainer _removeDropContainer;

        private bool _isAdvEnable;
        /// <summary>
        /// Dublons granted per finished video; set to 3 in the constructor.
        /// </summary>
        private int _value;

        public DublonChestOpenManager(UIDublonChestOpenView view, AdvertiseShow advertise, StatisticsInc statisticsInc,
            ScreenStateChange stateChange,
            StatisticsAdd statisticsAdd, SaveGameManager saveGame, UIHudControlsPanel uiHud, LocalizationManager localization, DropContainerManager containerManager, RemoveDropContainer removeDropContainer, Transitions transitions) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _advertise = advertise;
            _statisticsInc = statisticsInc;
            _stateChange = stateChange;
            _statisticsAdd = statisticsAdd;
            _saveGame = saveGame;
            _uiHud = uiHud;
            _localization = localization;
            _containerManager = containerManager;
            _removeDropContainer = removeDropContainer;

            _value = 3;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnVideo);
            string value = _value.ToString();
            // ToUpper leaves digits unchanged, so "3" stays "3".
            _view.SetText(value.ToUpper());
        }

        private void OnClose()
        {
            _transitions.Back.Fire();
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("box", OnComplete, null);
        }

        private void OnComplete(Advertising.Enums.Result advertiseResult)
        {
            if (advertiseResult == Advertising.Enums.Result.Finished)
            {
                _removeDropContainer.Fire();
                // Changes the player object returned by the save manager; this code does not write
                // the save itself.
                _saveGame.GetPlayer().Dublon += _value;
                // With the fixed value, the notice reads "+3 " followed by the localized Dublon
                // name.
                _uiHud.ShowItemGet(new ItemAdd(UISupport.GetSprite("coins_chest_01"), string.Format("+{0} {1}", _value, _localization.Get("Dublon", "Name"))));
                _statisticsAdd.Fire("player.collected.dublon", _value);
                _statisticsInc.Fire("player.loot.Dublons");
                _stateChange.Fire(ScreenState.None);
                _containerManager.DestroyCurrent();
            }

            // Runs for every result, including a failed or skipped video, so the window always
            // closes after the video attempt.
            OnClose();
        }

        public class Transitions
        {
            public readonly OnBack Back;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
            }
        }
    }
}
