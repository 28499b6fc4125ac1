/*
 * Binds the HUD control panel to player input and to game signals. The constructor subscribes for
 * the whole level, and OnUnloadLevel removes exactly those subscriptions. Listen and Unlisten only
 * toggle the view's callbacks and the _listen flag, which gates actions and button refreshes.
 * Action presses go to the activity controller, which also supplies icons, durability and ammo on
 * each Step. Position, swimming and tutorial state decide which round buttons show, and a
 * lock-input signal blocks action presses for a given number of seconds.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Joys;
using Construct.Replace.Signals;
using Containers;
using DefaultNamespace.Survival.StopTraining;
using LoadLevelManager.Signals;
using Observer;
using Observer.Interfaces;
using Quests;
using Spreadsheets.Stepables;
using Survival.Activities;
using Survival.Drawers;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Signals;
using Survival.Views;
using Survival.Views.PrimitiveView.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    // The HUD's controls (UIHudControlsPanel): the sticks feed the player's axes, the action buttons run the activity
    // of the item in hand (ActivityController over the belt), the round buttons open the backpack, crafting, the map
    // (or the way back to the raft from an island), the replace mode and the settings.
    public class HudControlsManager : IHud, IStepable
    {
        // The action button that a tap in the world presses: the first one, or the one pressed last.
        public enum TypeButtons
        {
            First,
            /// <summary>
            /// Active means _activeButton, the index last accepted by OnAction.
            /// </summary>
            Active
        }

        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;
            public readonly OpenSignal<MapComplexManager> Map;
            public readonly OpenSignal<BackToRaftPopupManager> BackToRaft;
            public readonly OpenSignal<PauseManager> Settings;

            public Transitions(WindowsController windows)
            {
                Backpack = windows.Window<BackpackManager, string>();
                Crafting = windows.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
                Map = windows.Window<MapComplexManager>();
                BackToRaft = windows.Window<BackToRaftPopupManager>();
                Settings = windows.Window<PauseManager>();
            }
        }

        private const string Inventory = "InventoryInfoNEW";

        private readonly UIHudControlsPanel _view;
        private readonly ActivityController _activity;
        private readonly JoysPlayer _joys;
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _screenState;
        private readonly PressButton _pressButton;
        private readonly ScreenMessage _screenMessage;
        private readonly LockInput _lockInput;
        private readonly Swimming _swimming;
        private readonly ReplaceSignals _replaceSignals;
        private readonly StopTrainingManager _stopTraining;
        private readonly QuestsDatabase _quests;
        private readonly UnloadLevel _unloadLevel;
        private readonly IObserverLite<Position> _position;
        private readonly IObserverLite<string> _quest;
        /// <summary>
        /// The number of action buttons in the view, read once in the constructor; every action
        /// index is checked against it.
        /// </summary>
        private readonly int _amount;

        private bool _listen;
        private bool _isSwim;
        private bool _flashMap;
        /// <summary>
        /// Kept across Unlisten, so Listen highlights the same button again.
        /// </summary>
        private int _activeButton;
        /// <summary>
        /// The Time.time until which OnAction ignores presses. A new lock replaces the old one even
        /// if it ends sooner: a 2 s lock at t=10 sets 12, and a 0.5 s lock at t=11 lowers it to
        /// 11.5.
        /// </summary>
        private float _lockedUntil;

        public HudControlsManager(UIHudControlsPanel view, ActivityController activity, [Inject(Id = "belt")] IStorage belt,
            JoysPlayerSettings joys, Transitions transitions, ScreenStateChange screenState, PressButton pressButton,
            ScreenMessage screenMessage, LockInput lockInput, Swimming swimming, ReplaceSignals replaceSignals,
            StopTrainingManager stopTraining, QuestsDatabase quests, ObserverManager observers, UnloadLevel unloadLevel)
        {
            _view = view;
            _activity = activity;
            _joys = joys.Joys;
            _transitions = transitions;
            _screenState = screenState;
            _pressButton = pressButton;
            _screenMessage = screenMessage;
            _lockInput = lockInput;
            _swimming = swimming;
            _replaceSignals = replaceSignals;
            _stopTraining = stopTraining;
            _quests = quests;
            _unloadLevel = unloadLevel;
            _position = observers.GetObserver<Position>("PlayerPosition");
            _quest = observers.GetObserver<string>("QuestStartUid");

            _amount = _view.GetAmountActionButtons();
            // The activity controller is sized to the view's button count over the belt; Step
            // reads its icon and use arrays by the same indices, up to _amount.
            _activity.Init(_amount, belt);

            // These subscriptions last until the level unloads, so signals such as item-get
            // messages reach the view even while the controls are not listening.
            _screenState.Listen(_view.OnScreenStateChange);
            _pressButton.Listen(OnPressButton);
            _screenMessage.Listen(_view.ShowItemGet);
            _lockInput.Listen(OnLockInput);
            _swimming.Listen(OnSwimming);
            _position.Update += OnPosition;
            _unloadLevel.Listen(OnUnloadLevel);
        }

        public string Uid => "Controls";

        public bool IsPaused => !_listen;

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Stops a second Listen from registering the view callbacks twice.
            if (_listen)
            {
                return;
            }

            _listen = true;
            _view.Listen(_joys, OnAction, OnBackpack, () => OnCrafting(string.Empty), OnMap, OnReplace, OnSettings,
                YAdsController.Exit);
            _view.ActivateActionButton(_activeButton);
            // Runs after _listen is set to true, because RefreshButtons returns without updating
            // when _listen is false.
            RefreshButtons();
            // Runs Step at once, so the action buttons show current icons before any later Step
            // call.
            Step();
            // The HUD is on top again (a window over it closed): the player walks and the controls work.
            _screenState.Fire(ScreenState.HUD);
        }

        public void Unlisten()
        {
            if (!_listen)
            {
                return;
            }

            _listen = false;
            _view.Unlisten();
        }

        // Keeps the action buttons in step with the activities: icon, in use, durability, blinking, ammo.
        public void Step()
        {
            var icons = _activity.GetActiveIcons();
            var uses = _activity.GetUses();
            for (var i = 0; i < _amount; i++)
            {
                // A null icon is passed to the view as an empty string.
                _view.SetAction(i, icons[i] ?? string.Empty, uses[i], _activity.GetDurability(i));
            }

            // Blinking and ammo apply only to the first button, and are skipped when the view has
            // no buttons.
            if (_amount > 0)
            {
                _view.SetBlink(0, _activity.IsBlinkingIcon());
                _view.SetAmmo(0, _activity.GetAmountAmmo());
            }
        }

        #region Buttons

        private void OnAction(int index)
        {
            // A press is dropped while the controls are not listening, while input is locked, or
            // when the index is past the view's button count.
            if (!_listen || Time.time < _lockedUntil || index >= _amount)
            {
                return;
            }

            _activeButton = index;
            _view.ActivateActionButton(index);
            // Subscribed only around PressButton, so a Reload raised during this press reaches the
            // view's StartReload.
            ArmsDrawer.Reload += _view.StartReload;
            _activity.PressButton(index);
            ArmsDrawer.Reload -= _view.StartReload;
        }

        private void OnPressButton(TypeButtons type)
        {
            // First always maps to 0; Active maps to the last pressed index, which is 0 until any
            // press.
            var index = type == TypeButtons.First ? 0 : _activeButton;
            if (!_listen || index >= _amount)
            {
                return;
            }

            // The view shows the button as pressed first; OnAction then repeats its checks and can
            // still drop the press because of an input lock.
            _view.PressActionButton(index);
            OnAction(index);
        }

        private void OnBackpack()
        {
            _screenState.Fire(ScreenState.Backpack);
            _transitions.Backpack.Fire(Inventory);
        }

        public void OnCrafting(string recipe)
        {
            _view.SelectCraftButton(false);
            // A null recipe becomes an empty string, the same value the craft button passes.
            _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue(recipe ?? string.Empty));
        }

        public void CraftOpen(string construction)
        {
            OnCrafting(construction);
        }

        public void OnMap()
        {
            // On an island the map button offers the way back to the raft instead, whatever the
            // tutorial state.
            if (_position.Value == Position.Island)
            {
                _transitions.BackToRaft.Fire();
                return;
            }

            // Before the tutorial is done, the map opens only while its button flashes, and
            // opening the map stops the flash.
            if (!IsMapOpen())
            {
                return;
            }

            HideMapButtonFlash();
            _transitions.Map.Fire();
        }

        private void OnReplace()
        {
            _replaceSignals.InitReplace.Fire();
        }

        private void OnSettings()
        {
            _transitions.Settings.Fire();
        }

        #endregion

        public void SetInteractable(string uid)
        {
            _view.SetInteractable(uid);
        }

        public void StartFlashing(bool flash)
        {
            // Through IsMapOpen, flashing also unlocks the map before the tutorial ends, so the
            // buttons are refreshed.
            _flashMap = flash;
            _view.SelectMapButton(flash);
            RefreshButtons();
        }

        public void HideMapButtonFlash()
        {
            StartFlashing(false);
        }

        // Back on the raft: the player may choose to stop the tutorial where its quest line offers it.
        public void StartStopTraining()
        {
            // Looks up the quest whose uid the QuestStartUid observer holds right now.
            _stopTraining.Start(_quests.Get(_quest.Value));
        }

        private bool IsMapOpen()
        {
            return EventQuestStarter.TutorialDone || _flashMap;
        }

        private void RefreshButtons()
        {
            if (!_listen)
            {
                return;
            }

            var onIsland = _position.Value == Position.Island;
            // The first flag needs the player off the island with the map unlocked. The second
            // flag is true on the island. The third flag needs the player off the island and not
            // swimming.
            _view.ShowButtons(!onIsland && IsMapOpen(), onIsland, !onIsland && !_isSwim);
            _view.ShowSwimAnchor(_position.Value == Position.ToAnchor);
        }

        private void OnPosition(Position position)
        {
            RefreshButtons();
        }

        private void OnSwimming(bool swim)
        {
            _isSwim = swim;
            RefreshButtons();
        }

        private void OnLockInput(float time)
        {
            _lockedUntil = Time.time + time;
        }

        private void OnUnloadLevel()
        {
            // Removes each subscription the constructor made, including this one, so no handler
            // from this manager stays subscribed after the level unloads.
            _screenState.Unlisten(_view.OnScreenStateChange);
            _pressButton.Unlisten(OnPressButton);
            _screenMessage.Unlisten(_view.ShowItemGet);
            _lockInput.Unlisten(OnLockInput);
            _swimming.Unlisten(OnSwimming);
            _position.Update -= OnPosition;
            _unloadLevel.Unlisten(OnUnloadLevel);
        }
    }
}
