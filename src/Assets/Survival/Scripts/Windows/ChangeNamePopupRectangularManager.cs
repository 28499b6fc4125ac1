/*
 * Runs the popup for changing the player's name, and refreshes the dublon count on the status bar.
 * Initialize loads the player record from the player manager, and Listen reads that record's Name,
 * so Initialize has to run before the window listens. Accepting writes the entered name onto the
 * loaded record and fires back. As a stepable, the popup updates the status bar only on every
 * twentieth Step call, and only when both the bar and the player record exist.
 */
using System;
using Construct;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Localization.Enums;
using Adrvertise;
using DefaultNamespace.ModernShop;
using LoadLevelManager.Signals;
using RateUs.Signals;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Survival.Views.UIView;
using Survival.Controllers;
using Save.Models;
using Survival.Widgets;
using Survival.Interfaces;
using Survival.Views.Panels;


namespace Survival.Windows
{
    public class ChangeNamePopupManager : AbstractWindowManager, IInitializable, IStepable, IPopUp
    {
        private readonly ChangeNamePopup _view;
        private readonly OnBack _onBack;
        private readonly PlayerManager _playerManager;
        private readonly UIHudStatusBar _statusBar;
        private PlayerJson _player;
        /// <summary>
        /// Counts Step calls and goes back to zero on reaching 20.
        /// </summary>
        private int _delay = 0;

        public ChangeNamePopupManager(ChangeNamePopup view, OnBack onBack, PlayerManager playerManager, UIHudStatusBar statusBar)
        : base(view)
        {
            this._view = view;
            this._playerManager = playerManager;
            this._statusBar = statusBar;

            _onBack = onBack;

            Debug.Log($"Survival.Windows---{this.GetType().Name}====1===>  " + _view.name);
        }

        public override void Listen()
        {
            // Calls a method on the current Unity activity through JNI.
            using (AndroidJavaClass class1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj1 = class1.GetStatic<AndroidJavaObject>("currentActivity"))
                    obj1.Call("showTip");
            }

            OnClose();
            Debug.Log($"Survival.Windows---{this.GetType().Name}===2====>  " + _view.name);
            // The view gets three callbacks (close, accept, close) plus the player's current name,
            // which needs _player to be loaded.
            _view.Listen(OnClose, OnAccept, OnClose, _player.Name);
        }

        public void Initialize()
        {
            Debug.Log($"Survival.Windows---{this.GetType().Name}===3====>  " + _view.name);
            _player = _playerManager.GetPlayerJson();
        }

        private void OnClose()
        {
            Debug.Log("123");
            _onBack.Fire();
        }

        private void OnAccept(string name)
        {
            Debug.Log("123--------");
            if (_player == null)
            {
                // When no player record was loaded, an error is logged and back is not fired.
                Debug.LogErrorFormat("[{0}] can't accept cause _player == null", System.Array.Empty<object>());
            }
            else
            {
                // Changes the loaded record in place; nothing in this class saves it.
                this._player.Name = name;
                this._onBack.Fire();
            }
        }

        /// <summary>
        /// Always false, so stepping is never paused by this popup.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                return false;
            }
        }

        public void Step()
        {
            this._delay++;
            // Calls 1 through 19 return here; the twentieth call resets the counter and refreshes
            // the bar, so the bar is refreshed once every 20 steps.
            if (_delay < 20) return;
            _delay = 0;
            if (_statusBar != null && _player != null)
            {
                 _statusBar.SetDublons(this._player.Dublon);
            }
               
        }
    }
}
