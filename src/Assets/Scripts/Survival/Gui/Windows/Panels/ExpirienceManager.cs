/*
 * Tracks the player's experience and level on the HUD status bar. Experience arrives through the
 * AddExpirience signal, which the constructor subscribes because the panel's Listen is empty; each
 * award is shown, added to the saved player record and turned into a progress fraction. Reaching
 * the current level's threshold raises the level, resets experience to zero and sends analytics.
 * Sandbox mode ignores all experience.
 */
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Save.Models;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class ExpirienceManager: IHud, IPanel, IInitializable
    {
        /// <summary>
        /// Opens the sandbox window, which fires when the player reaches level 9.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<SandboxWindowManager> Sandbox;

            public Transitions(WindowsController windows)
            {
                Sandbox = windows.Window<SandboxWindowManager>();
            }
        }
        
        // =============================================================================================================
        
        private readonly UIHudStatusBar _view;
        private readonly AddExpirience _addExpirience;
        private readonly PlayerLevels _levels;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsManager _analytics;
        private readonly Adrvertise.AnalyticsRaft _analyticsRaft;
        private readonly Transitions _transitions;
        private readonly LevelUpManager _levelUpManager;

        public ExpirienceManager(UIHudStatusBar view, AddExpirience addExpirience, PlayerLevels levels,
            PlayerManager playerManager,
            AnalyticsManager analytics,
            Adrvertise.AnalyticsRaft analyticsRaft, 
            Transitions transitions, LevelUpManager levelUpManager)
        {
            _view = view;
            _addExpirience = addExpirience;
            _levels = levels;
            _playerManager = playerManager;
            _analytics = analytics;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _levelUpManager = levelUpManager;

            _addExpirience.Listen(AddExpirience);
            Debug.Log("Survival.Windows.Panels----ExpirienceManager=======>  " + _view.name);
        }

        /// <summary>
        /// Read from the player manager on every access rather than cached.
        /// </summary>
        private PlayerJson Player => _playerManager.GetPlayerJson();

        /// <summary>
        /// Experience needed to leave the current level, looked up by the zero-based saved Level.
        /// </summary>
        private float ExpirienceForLevel => _levels.Levels[Player.Level].Expirience;

        private float CurrentExpirience
        {
            get => Player.CurrentExpirience;
            // Ignored in sandbox. Crossing the threshold levels up once and the surplus is not
            // carried over: 90 + 30 against a threshold of 100 levels up, and experience becomes
            // 0.
            set
            {
                if (Save.SaveGameManager.SandboxEnabled)
                {
                    return;
                }
                Player.CurrentExpirience = value;
                if (_levelMax > _level && CurrentExpirience >= ExpirienceForLevel)
                {
                    UpLevel();
                }
            }
        }

        private int _levelMax => _levels.Levels.Length;

        /// <summary>
        /// One-based level for display, capped at the number of levels: saved Level 3 shows as 4.
        /// </summary>
        private int _level => Mathf.Min(Player.Level + 1, _levelMax);

        public string Uid { get; } = "Expirience";

        public void Attach(Transform parent)
        {
        }

        public void Detach()
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        private void Show(int amount)
        {
            // Awards of zero or less are not shown.
            if (amount <= 0) return;
            _view.ShowExpirience($"+ {amount}");
        }

        private void AddExpirience(int amount)
        {
            if (Save.SaveGameManager.SandboxEnabled)
            {
                return;
            }
            Show(amount);
            AddExp(amount);
        }

        private void AddExp(int amount)
        {
            if (Save.SaveGameManager.SandboxEnabled)
            {
                return;
            }

            CurrentExpirience += amount;
            // After a level up this reads 0 against the new level's threshold.
            _view.SetProgress(CurrentExpirience / ExpirienceForLevel);
        }

        private void UpLevel()
        {
            // No level past the last table entry.
            if (Player.Level >= _levels.Levels.Length - 1)
            {
                return;
            }
            _levelUpManager.LevelUp(++Player.Level, true);
            // Analytics receives the one-based level, so 5 or 7.
            if (Player.Level == 4 || Player.Level == 6)
            {
                _analyticsRaft.UpLevel(Player.Level + 1);
            }

            // Resetting through the setter runs the threshold check again.
            CurrentExpirience = 0;
            var current = _level;
            _view.SetLevel(current);
            var parameters = new System.Collections.Generic.Dictionary<string, object>
            {
                {"Level", current.ToString()}
            };
            _analytics.Event("player.level.up", parameters);
            
            if (Player.Level == 9 && !Save.SaveGameManager.SandboxEnabled)
            {
                _transitions.Sandbox.Fire();
            }
        }

        #region Zenject.Initializable

        /// <summary>
        /// Clamps a saved level beyond the table to the last entry, then redraws level and progress
        /// and reapplies the level with the level-up flag off.
        /// </summary>
        public void Initialize()
        {
            if (Player.Level >= _levels.Levels.Length - 1)
            {
                Player.Level = _levels.Levels.Length - 1;
            }
            _view.SetLevel(_level);
            _levelUpManager.LevelUp(_level - 1, false);
            _view.SetProgress(CurrentExpirience / ExpirienceForLevel);
        }

        #endregion
    }
}
