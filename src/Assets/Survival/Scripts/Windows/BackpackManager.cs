/*
 * Manages the backpack window, which shows the inventory panel as its main part and one other
 * panel, picked by uid, beside it. The constructor takes the inventory out of the injected panel
 * list, so afterwards Find on that list only resolves secondary panels. Open has to come before
 * Listen, because Listen and Unlisten act on the active panel that Open selects. Closing reports
 * statistics and fires signals that depend on the opened panel, then fires the back transition. A
 * low-status signal can make that back transition also reset blinking in the inventory manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Windows.Panels;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Survival.Signals;
using Survival.Views;
using Survival.Helpers;
using Survival.Widgets;
using Statistics.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class BackpackManager : AbstractWindowManager, IOpen<string>, IRootWindow
    {
        private readonly UIBackpackView _view;
        private readonly Transitions _transitions;
        private readonly List<IBackpack> _panels;
        private readonly ScreenStateChange _stateChange;
        private readonly AnalyticsManager _analitics;
        private readonly BackpackClose _backpackClose;
        private readonly StatisticsInc _statisticsInc;
        private readonly UIDragItem _dragItem;
        private readonly IBackpack _inventory;
        private readonly HealthManager _health;
        private readonly DragInventoryManagerExtendable _inventoryManager;
        private readonly LowStatusSignal _lowStatus;
        private readonly InterstitialController _interstitialController;

        private readonly DropContainers.DropContainerManager _containerManager;

        /// <summary>
        /// Set when SomeMethod has attached ResetBlink to the back transition; OnClose checks it so
        /// it detaches that listener only when one was attached, and then clears it.
        /// </summary>
        private bool _bool;
        /// <summary>
        /// Secondary panel that is currently attached; null until the first Open.
        /// </summary>
        private IBackpack _active;
        private DateTime _openTime;
        /// <summary>
        /// Uid passed to the last Open; OnClose switches on it to choose which signals to fire.
        /// </summary>
        private string _panel;

        public BackpackManager(UIBackpackView view, Transitions transitions, List<IBackpack> panels, ScreenStateChange stateChange,
        AnalyticsManager analitics, BackpackClose backpackClose, UIDragItem dragItem, StatisticsInc statisticsInc, DragInventoryManagerExtendable inventoryManager, LowStatusSignal lowStatus,
        InterstitialController interstitialController, HealthManager health)
        : base(view)
        {
            _view = view;
            _transitions = transitions;
            _panels = panels;
            _stateChange = stateChange;
            _analitics = analitics;
            _backpackClose = backpackClose;
            _statisticsInc = statisticsInc;
            _inventoryManager = inventoryManager;
            _lowStatus = lowStatus;
            _interstitialController = interstitialController;

            _health = health;

            // Switches the drag item object on; this class keeps no reference to it.
            dragItem.gameObject.SetActive(true);
            // Resolved before the Remove below, because Find only searches _panels. Single throws
            // if no panel, or more than one panel, has this uid.
            _inventory = Find("DragInventoryExtendable");
            // After this removal, an Open with this uid would throw, since Find no longer sees the
            // inventory panel.
            _panels.Remove(_inventory);

            Debug.Log($"Survival.Windows---{this.GetType().Name}=======>  " + _view.name);
        }
        public void Open(string panel)
        {
            Debug.Log($"Survival.Windows---{this.GetType().Name}=======>  " + _view.name);

            // Runs only on Android: it calls a method on the current Unity activity through JNI
            // and discards the string it returns.
            if (Application.platform == RuntimePlatform.Android)
            using (AndroidJavaClass class1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj1 = class1.GetStatic<AndroidJavaObject>("currentActivity"))

                    obj1.Call<string>("BackpackChap", 0);
            }

            // Detaches the previous secondary panel before another is attached, so that only one
            // secondary panel is attached at a time.
            if (_active != null) _active.Detach();

            _panel = panel;
            _view.AttachMain(_inventory);
            // Find throws when no remaining panel has this uid; by then _panel is already set and
            // the inventory is already attached as the main panel.
            _active = Find(panel);
            _view.AttachSecondary(_active);

            _interstitialController.PreloadInBackpack();
        }

        private IBackpack Find(string search)
        {
            // Single requires exactly one panel with a matching Uid and throws otherwise.
            return _panels.Single(x => x.Uid == search);
        }

        public override void Listen()
        {
            // The health panel is attached on every Listen, outside the try block.
            _view.AttachTop(_health);
            try
            {
                _openTime = DateTime.Now;
                _view.Listen(OnClose);
                _active.Listen();
                _inventory.Listen();
                // While the window listens, each low-status event runs SomeMethod.
                _lowStatus.Listen(SomeMethod);
            }
            catch (System.InvalidProgramException ex)
            {
                Debug.LogError("Error in [BackpackManager.Listen]");
                Debug.LogError(ex.Message);
            }
        }

        public override void Unlisten()
        {
            try
            {
                _view.Unlisten();
                _active.Unlisten();
                _inventory.Unlisten();
                _lowStatus.Unlisten(SomeMethod);
            }
            catch (System.Exception)
            {
                Debug.LogError("Error in [BackpackManager.Unlisten]");
            }
        }

        /// <summary>
        /// Both arguments are ignored. Each call attaches ResetBlink to the back transition and
        /// sets _bool, so the next close fires back with the blink reset included.
        /// </summary>
        private void SomeMethod(bool cond, string statusUid)
        {

            _transitions.Back.Listen(_inventoryManager.ResetBlink);
            _bool = true;
        }
        private void OnClose()
        {
            // Info panels fire nothing extra here. Drop container panels count a statistic and do
            // not fire the backpack close signal. The bonfire station resets the available state
            // before firing close, and every other uid fires close.
            switch (_panel)
            {
                case "InventoryInfo":
                case "InventoryInfoNEW":
                    {
                        break;
                    }
                case "DropContainer":
                case "DropContainerClosed":
                    {
                        _statisticsInc.Fire("dropcontainers.get");
                        break;
                    }
                case "StationBonfire":
                    {
                        _inventoryManager.ResetAvailable();
                        _backpackClose.Fire();
                        break;
                    }
                default:
                    {
                        _backpackClose.Fire();
                        break;
                    }
            }
            // These steps run for every panel: the screen state is cleared, the exit is counted
            // and the back transition fires.
            _stateChange.Fire(ScreenState.None);

            _statisticsInc.Fire("interface.backpack.exit");
            _transitions.Back.Fire();
            // The listener is removed only after Back.Fire, so ResetBlink still runs during this
            // close.
            if (_bool)
            {
                _transitions.Back.Unlisten(_inventoryManager.ResetBlink);
                _bool = false;
            }
        }

        /// <summary>
        /// Wraps the back signal that OnClose fires and that SomeMethod attaches ResetBlink to.
        /// </summary>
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
