/*
 * Superbox prize wheel. Show rebuilds the cells from the superbox drop container's full prize list
 * repeated ROUNDS times, draws one prize from the same container, maps it back to an index in that
 * list and starts the view's rotation towards it; when the rotation ends the take button appears
 * with the localized prize name. Take adds the prize to the inventory through ModernShopManager,
 * turns pause off, fires OnBack and, for anything but "Dublon", reports analytics and opens
 * PurchasePopupManager on the prize. _items and _definedPrizeIndex are shared state set in Show
 * and read by the later callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Adrvertise;
using DefaultNamespace.ModernShop;
using DropContainers;
using DropContainers.Resource;
using Statistics.Models;
using Survival.Views;

namespace Survival.Windows
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SuperboxReceivePrizeManager : AbstractWindowManager
    {
        private readonly SuperboxWindowReceivePrize _view;
        private readonly OnBack _onBack;
        private readonly DropContainers.Resource.DropContainers _containers;
        private readonly Things.Models.Items _itemsDb;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private readonly ModernShopManager _modernShop;
        private readonly PauseSettings _pauseSettings;
        private readonly AnalyticsRaft _analytics;

        /// <summary>
        /// Position in _items of the drawn prize; set in Show and read by OnEndRotate and OnTake.
        /// </summary>
        private int _definedPrizeIndex;

        private const int ROUNDS = 4;

        public SuperboxReceivePrizeManager(SuperboxWindowReceivePrize view, OnBack onBack, DropContainers.Resource.DropContainers containers,
            Things.Models.Items itemsDb, LocalizationManager localization, Transitions transitions, 
            ModernShopManager modernShop, PauseSettings pauseSettings, AnalyticsRaft analytics) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _containers = containers;
            _itemsDb = itemsDb;
            _localization = localization;
            _transitions = transitions;
            _modernShop = modernShop;
            _pauseSettings = pauseSettings;
            _analytics = analytics;
        }

        public override void Show()
        {
            // The take button stays hidden until OnEndRotate shows it.
            _view.ShowButton(false);

            // CreateCells must run before GetRandomPrizeIndex, because it fills _items, which the
            // lookup and every later callback read.
            CreateCells();

            base.Show();

            _definedPrizeIndex = GetRandomPrizeIndex();

            // The rotation target is the icon and quantity of the drawn entry.
            var item = _itemsDb.Get(_items[_definedPrizeIndex].Item);
            _view.RotateCells(item.Icon, _items[_definedPrizeIndex].Quantity, OnEndRotate);
        }

        private void OnEndRotate()
        {
            _view.ShowButton(true);

            var quantity = _items[_definedPrizeIndex].Quantity;

            var name = _localization.Get(_items[_definedPrizeIndex].Item, "Name", false);
            // Example: quantity 3 gives the name, a space, "3" and then the localized "Pieces"
            // text with no space before it; quantity 1 shows the name alone.
            if (quantity > 1)
            {
                name += " " + quantity + _localization.Get("Text", "Pieces", false);
            }

            _view.EndRotate(_itemsDb.Get(_items[_definedPrizeIndex].Item).Icon, quantity, name);
        }

        /// <summary>
        /// Prize list from the last CreateCells, in container order; prize indexes refer to
        /// positions here.
        /// </summary>
        private List<DropContainers.Resource.DropContainers.ItemWithQuantity> _items;

        private int GetRandomPrizeIndex()
        {
            // The draw is separate from the GetAllPrizes list and matched by item uid only, so the
            // first entry with that uid wins even if its quantity differs; with no match the first
            // prize, index 0, is used.
            var result = _containers.GetRandomPizeFromContainer(TypeDropContainers.SuperBox);

            for (var i = 0; i < _items.Count; i++)
            {
                if (_items[i].Item == result.Item)
                {
                    return i;
                }
            }

            return 0;
        }
        
        private void ShowChances()
        {
            var prizes = new Dictionary<string, int>();

            for (int i = 0; i < 10000; i++)
            {
                var item = _containers.GetRandomPizeFromContainer(TypeDropContainers.SuperBox);

                if (prizes.ContainsKey(item.Item))
                {
                    var value = prizes[item.Item];
                    value++;

                    prizes[item.Item] = value;
                }
                else
                {
                    prizes.Add(item.Item, 0);
                }
            }

            var dict = from entry in prizes orderby entry.Value descending select entry;

            foreach (var entry in dict)
            {
            }
        }

        private void CreateCells()
        {
            // The mask is off while the cells are cleared and recreated, and turned back on
            // afterwards.
            _view.MaskEnabled(false);

            _view.ClearCells();

            _items = _containers.GetAllPrizes(TypeDropContainers.SuperBox);

            // Example: 6 prizes give 24 cells, each pass in the same order.
            for (int j = 0; j < ROUNDS; j++)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    var item = _itemsDb.Get(_items[i].Item);

                    _view.CreateCell(item.Icon, _items[i].Quantity);
                }
            }

            _view.MaskEnabled(true);
        }

        public override void Listen()
        {
            _view.Listen(OnTake);
        }

        private void OnTake()
        {
            var exchagne = new Survival.Controllers.InventoryObserver.ItemsExchange();
            // The exchange carries the single won item uid and its quantity.
            exchagne.Put(_items[_definedPrizeIndex].Item, _items[_definedPrizeIndex].Quantity);
            _modernShop.AddItems(exchagne);

            // Turns off the pause that SuperboxManager.Show turned on.
            _pauseSettings.Fire(false);

            _onBack.Fire();

            // A "Dublon" prize stops after OnBack: no analytics event and no popup.
            if (_items[_definedPrizeIndex].Item == "Dublon")
            {
                return;
            }

            var item = _itemsDb.Get(_items[_definedPrizeIndex].Item);

            _analytics.SuperboxPrizeReceive(item.Uid.Uid);

            // Uses the five-argument constructor: not money, small icon, super-box flag true and
            // the won quantity.
            _transitions.PurchasePopup.Fire(
                new PurchasePopupManager.PurchasePopupValue(false, false, item.Icon, true, _items[_definedPrizeIndex].Quantity));
        }

        // ReSharper disable once ClassNeverInstantiated.Global
        public class Transitions
        {
            public readonly OpenSignal<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue> PurchasePopup;

            public Transitions(WindowsController windows)
            {
                PurchasePopup = windows.Window<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue>();
            }
        }
    }
}
