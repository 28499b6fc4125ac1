/*
 * Shows the reward window for a map event. Open stores the event found by uid, and Listen turns
 * the event's reward ids into amounts capped by each item's stack size and draws them into view
 * slots. Taking adds every reward through the AddItem signal, finishes the event, saves the
 * player, logs analytics and fires OnBack. A completed rewarded video doubles each amount, still
 * capped, and then takes. Open must run before Listen, which reads _currentEvent.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers.Controllers;
using DefaultNamespace;
using Survival.Controllers;
using Survival.MapEvents;
using Things.Models;
using UnityEngine;
using Survival.Signals;
using Survival.Views.UIPanels;

namespace Survival.Map
{
    /// <summary>
    /// Менеджер окна наград за событие.
    /// </summary>
    public class EventRewardManager : AbstractWindowManager, IOpen<string>
    {
        private readonly UIRewardView _view;
        private readonly MapEventsManager _eventsManager;
        private readonly PlayerManager _playerManager;
        private readonly AdvertiseShow _advertise;
        private readonly AnalyticsManager _analytics;
        private readonly Items _itemsDb;
        private readonly StackContainer _container;
        private readonly OnBack _onBack;
        private readonly AddItem _addItem;

        private EventData _currentEvent;
        /// <summary>
        /// Rebuilt on every Listen. OnCompleteVideo and OnTake both read it.
        /// </summary>
        private List<Ingredient> _rewards = new List<Ingredient>();

        public EventRewardManager(UIRewardView view, MapEventsManager eventsManager, PlayerManager playerManager, AdvertiseShow advertise, AnalyticsManager analytics, Items itemsDB, StackContainer container, OnBack onBack, AddItem addItem)
            : base(view)
        {
            _eventsManager = eventsManager;
            _playerManager = playerManager;
            _advertise = advertise;
            _analytics = analytics;
            _itemsDb = itemsDB;
            _container = container;
            _onBack = onBack;
            _view = view;
            _addItem = addItem;
        }
        
        
        public override void Show()
        {
            base.Show();
            // The double button is enabled only if a video is ready at the moment the window is
            // shown.
            _view.SetDoubleButtonActive(_advertise.IsVideoReady());
        }

        public override void Listen()
        {
            // Cleared first so reopening the window does not pile rewards from an earlier event on
            // top of this one.
            _rewards.Clear();
            int i = 0;
            foreach (var itemId in _currentEvent.Rewards)
            {
                var item = _itemsDb.Get(itemId);
                // The amount is at least 1. For example, a random 4 gives 5, and a stack size of 3
                // then caps it to 3.
                int count = 1 + _eventsManager.GetRandomAmount();

                count = Mathf.Min(count, item.StackSize);
                _rewards.Add(new Ingredient() { Thing = new ThingType(itemId), Item = item, Amount = count });

                _view.SetReward(i++, item.Icon, count.ToString());
            }

            _view.Listen(OnTake, OnDouble);
            _view.SetDublon(_playerManager.GetPlayerJson().Dublon);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }
        
        #region Оповещения

        /// <summary>
        /// Двойная награда.
        /// </summary>
        private void OnDouble()
        {
            _advertise.ShowVideo("islands",OnCompleteVideo);
        }

        private void OnCompleteVideo(Advertising.Enums.Result result)
        {
            if (result != Advertising.Enums.Result.Complete)
            {
                return;
            }
            int i = 0;
            foreach (var item in _rewards)
            {
                // Doubling is capped again by stack size. For example, 2 with stack size 10
                // becomes 4, and 3 with stack size 5 becomes 5.
                item.Amount = Mathf.Min(item.Amount * 2, item.Item.StackSize);
                _view.SetReward(i++, item.Item.Icon, item.Amount.ToString());
            }

            _analytics.Event("map.islands.double");

            // Claims immediately, so a completed video both doubles and takes the rewards without
            // a second tap.
            OnTake();
        }

        /// <summary>
        /// Забираем награду.
        /// </summary>
        private void OnTake()
        {
            foreach (var reward in _rewards)
            {
                _addItem.Fire(reward.Thing.Uid,reward.Amount);
            }
            
            // The event is marked finished before the player is saved.
            _eventsManager.FinishEvent(_currentEvent.Uid);
            _playerManager.Save();

            var parameters = new System.Collections.Generic.Dictionary<string, object>
            {
                { "name", _currentEvent.Uid }
            };

            _analytics.Event("map.islands.done", parameters);

            // The back signal fires last, after the items, the event state and the save are done.
            _onBack.Fire();
        }
        #endregion
        
        public void Open(string value)
        {
            // Only stores the event; the reward list and slots are built in Listen.
            _currentEvent = _eventsManager.GetEvent(value);
        }
    }
}
