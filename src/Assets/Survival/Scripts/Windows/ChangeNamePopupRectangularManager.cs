using System;
using Construct;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Gui.Widgets;
using Acme.Localization.Controllers;
using Acme.Localization.Enums;
using Adrvertise;
using Adrvertise.Signal;
using Brownie.Signals;
using Construct.Interfaces;
using Construct.Mission.Signals;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.OfferView.Subscriptions.Managers;
using Front.Signal;
using Front.Signal.Social;
using FSignal;
using LoadLevelManager.Signals;
using MenuMusicSound.Controllers;
using RateUs.Signals;
using Save.Controllers;
using SaveGame.Signals;
using Sounds;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Builds.Widgets;
using Survival.Cameras.Signals;
using Survival.Confirmations.Widgets;
using Survival.Experiments.Controllers;
using Survival.Helpers;
using VideoRewards;
using Survival.Helpers.Dialogs.Signals;
using Survival.Helpers.Tutorials;
using Survival.Hints.Signals;
using Survival.ModernShop.Widgets;
using Survival.Popups.Windows;
using Survival.Signals;
using Survival.Stores.Dictionaries;
using Survival.Tips.Start;
using Survival.Tips.Start.Window;
using Survival.Views;
using Survival.Widgets.Data;
using Survival.Windows.Panels;
using Unity.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Survival.Views.UIView;
using Survival.Controllers;
using Save.Models;
using Survival.Widgets;
using Survival.Helpers.TimeManager.Movings;
using Survival.Interfaces;
using Survival.Tips.Start.Windows;
using Survival.Views.Panels;

using Survival.Controllers.Multipliers;

namespace Survival.Windows
{
    public class ChangeNamePopupManager : AbstractWindowManager, IInitializable, IStepable, IPopUp
    {
        private readonly ChangeNamePopup _view;
        private readonly OnBack _onBack;
        private readonly PlayerManager _playerManager;
        private readonly UIHudStatusBar _statusBar;
        private PlayerJson _player;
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
            using (AndroidJavaClass class1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj1 = class1.GetStatic<AndroidJavaObject>("currentActivity"))
                    obj1.Call("showTip");
            }

            OnClose();
            Debug.Log($"Survival.Windows---{this.GetType().Name}===2====>  " + _view.name);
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
                Debug.LogErrorFormat("[{0}] can't accept cause _player == null", System.Array.Empty<object>());
            }
            else
            {
                this._player.Name = name;
                this._onBack.Fire();
            }
        }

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
            if (_delay < 20) return;
            _delay = 0;
            if (_statusBar != null && _player != null)
            {
                 _statusBar.SetDublons(this._player.Dublon);
            }
               
        }
    }
}
