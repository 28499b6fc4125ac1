/*
 * Drives the map's event panel for the focused location. Open looks up the event by uid, and
 * Refresh pushes its localized name, description, data and a start-allowed flag into the view. The
 * view callbacks registered in Listen do the following: start the event after a dublon charge,
 * finish it early after a rewarded video, open the reward window, the bank or an item description,
 * or fire the misclick signal. Every callback reads the active event, so Open must run before
 * them. As a stepable, Step keeps the shown dublon balance current.
 */
using System;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising.Enums;
using DefaultNamespace;
using Dublons.Signals;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.MapEvents;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using Acme.Localization.Interfaces;
using Acme.Utils;

namespace Survival.Map
{
    /// <summary>
    /// Менеджер панели событий.
    /// </summary>
    public class EventPanelManager : IPanel, IStepable
    {
        /// <summary>
        /// Set by Open and null until then. Refresh returns early while it is null.
        /// </summary>
        private EventData _active;

        private readonly EventPanel _view;
        private readonly Transitions _transitions;
        private readonly MapEventsManager _events;
        private readonly PlayerManager _player;
        private readonly ILocalization _localization;
        private readonly AnalyticsManager _analyticsManager;
        private readonly MapSignals.Misclick _misclick;
        private readonly AdvertiseShow _advertise;
        private readonly DublonSignals _dublonSignals;

        public EventPanelManager(EventPanel view, Transitions transitions, MapEventsManager events, PlayerManager player, ILocalization localization, AnalyticsManager analyticsManager, MapSignals.Misclick misclick, AdvertiseShow advertise, DublonSignals dublonSignals)
        {
            _view = view;
            _transitions = transitions;
            _events = events;
            _player = player;
            _localization = localization;
            _analyticsManager = analyticsManager;
            _misclick = misclick;
            _advertise = advertise;
            _dublonSignals = dublonSignals;
        }

        public string Uid => "EventPanel";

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
            // MapManager calls Listen before Open when zooming in, and Hide before Unlisten when
            // zooming out.
            _view.Listen(OnStartEvent, OnGetReward, OnSpeedUp, OnClose, OnBank);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        
        public void Open(string value)
        {
            // If the lookup yields null, Refresh returns without touching the view, so the panel
            // keeps whatever it showed before.
            _active = _events.GetEvent(value);

            Refresh();
        }

        public void Hide()
        {
            _view.Hide();
        }
        

        private void OnSpeedUp()
        {
            // Shows a rewarded video under the "speedup" placement. OnShowVideo finishes the event
            // only for a Complete result.
            _advertise.ShowVideo("speedup",OnShowVideo);
        }

        private void OnShowVideo(Result result)
        {
            if (result != Result.Complete)
            {
                    return;
            }

            // If no event is active, reading _active.Uid throws. That NullReferenceException is
            // caught and logged here, inside the video callback.
            try
            {
                _events.QuickFinishEvent(_active.Uid);
                Refresh();
            }
            catch (NullReferenceException ex)
            {
                Debug.LogError($"{ex.Message}");
            }
        }

        /// <summary>
        /// Закрыть панель события (нажатие вне активной зоны).\
        /// </summary>
        private void OnClose()
        {
            _misclick.Fire();
        }

        /// <summary>
        /// Старт события.
        /// </summary>
        private void OnStartEvent()
        {
               // The event is started only from OnEnoughDublons, which is handed to the
               // dublon-subtract signal together with the event's dublon price.
               _dublonSignals.DublonSubtract.Fire(_active.DublonPrice, OnEnoughDublons,null,"start_explore_old_island");
        }

        private void OnEnoughDublons()
        {
            // Refreshes right after starting so the view's start flag reflects the running event.
            // The analytics event then records the uid under "name".
            _events.StartEvent(_active.Uid);
            Refresh();

            var parameters = new System.Collections.Generic.Dictionary<string, object>
            {
                { "name", _active.Uid }
            };

            _analyticsManager.Event("map.islands.start", parameters);
        }

        /// <summary>
        /// Получение награды.
        /// </summary>
        private void OnGetReward()
        {
            try
            {
                // EventRewardManager.Open loads its event from this uid. A null _active throws
                // here, and the exception is caught and logged.
                _transitions.EventReward.Fire(_active.Uid);
            }
            catch (NullReferenceException ex)
            {
                Debug.LogError($"{ex.Message}");
            }
        }

        /// <summary>
        /// Обновление данных.
        /// </summary>
        private void Refresh()
        {
            if (_active == null)
            {
                return;
            }

            // Only the scene named "Map" gets view updates, so callbacks that arrive while another
            // scene is active do not touch the view.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Map")
            {
                return;
            }

            // The event data is fetched again by uid rather than taken from _active. The start
            // flag is the negation of IsEventStarted(), which takes no uid.
            _view.SetEvent(
                _localization.Get($"{_active.Uid}.Name"),
                _localization.Get($"{_active.Uid}.Description"),
                _events.GetEvent(_active.Uid),
                !_events.IsEventStarted(),
                OpenDescription);
        }

        private void OpenDescription(Item item)
        {
            _transitions.Description.Fire(item);
        }

        /// <summary>
        /// Открыть банк.
        /// </summary>
        private void OnBank()
        {
            _transitions.Bank.Fire("Money");
        }

        /// <summary>
        /// True whenever the view's game object is inactive in the hierarchy.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        public void Step()
        {
            // New players are shown 0 dublons, and the player JSON is not read for them.
            var dublon = _player.IsNewPlayer ? 0 : _player.GetPlayerJson().Dublon;
            _view.SetDublon(dublon);
        }
        
        /// <summary>
        /// Zenject builds this from the WindowsController. Each field opens one window with an
        /// argument: the event uid for the rewards, the item for the description and a string for
        /// the bank.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<EventRewardManager, string> EventReward; 
            public readonly OpenSignal<Survival.Windows.ItemFindOnMapPopupManager,Item> Description;
            public readonly OpenSignal<BankManager, string> Bank;

            public Transitions(WindowsController window)
            {
                EventReward = window.Window<EventRewardManager, string>();
                Bank = window.Window<BankManager, string>();
                Description = window.Window<Survival.Windows.ItemFindOnMapPopupManager, Item>();
            }
        }
    }
}
