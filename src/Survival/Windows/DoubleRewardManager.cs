/*
 * Window for the loot of a dropped container that offers to double it for watching a rewarded
 * video. Open stores the container and shows its items. Closing grants each item once, while a
 * finished video grants twice the quantity and logs a boost analytics event. A NoInternet result
 * falls back to the normal close; any other result leaves the window open with nothing granted.
 * Every path that grants items ends in CloseWindow, which fires statistics, goes back, resets the
 * screen state and destroys the container.
 */
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Advertising.Enums;
using Containers.Models;
using DefaultNamespace;
using DropContainers;
using Statistics.Signals;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    public class DoubleRewardManager : AbstractWindowManager, Acme.Gui.Interfaces.IOpen<DropContainers.Models.Container>
    {
        private readonly UIDoubleRewardView _view;
        private readonly StatisticsInc _statisticsInc;
        private readonly InterstitialController _interstitialController;
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _stateChange;
        private readonly AnalyticsManager _analytics;
        private readonly DropContainers.DropContainerManager _containerManager;
        private readonly AdvertiseShow _advertise;
        private readonly Survival.Signals.AddItem _addItem;
        private readonly TestAdvSwitch _advSwitch;
        /// <summary>
        /// Set by Open and read by every handler, so Open must come before any button press.
        /// </summary>
        private DropContainers.Models.Container _container;

        public DoubleRewardManager(UIDoubleRewardView view, InterstitialController interstitialController, Transitions transitions, ScreenStateChange stateChange, DropContainers.DropContainerManager containerManager, Survival.Signals.AddItem addItem, AnalyticsManager analytics, AdvertiseShow advertise, StatisticsInc statisticsInc) : base(view)
        {
            _view = view;
            _statisticsInc = statisticsInc;
            _interstitialController = interstitialController;
            _transitions = transitions;
            _stateChange = stateChange;
            _analytics = analytics;
            _containerManager = containerManager;
            _advertise = advertise;
            _addItem = addItem;
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnClose);
        }

        public void Open(DropContainers.Models.Container container)
        {
            _container = container;
            _view.SetInventory(_container.ItemsToDrop);
            _view.Refresh();
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("container", OnComplete, null);
        }

        private void OnComplete(Result advertiseResult)
        {
            if (advertiseResult == Result.Finished)
            {
                foreach (Cell cell in _container.ItemsToDrop.Cells)
                {
                    if (cell != null && cell.Thing != null)
                    {
                        // Doubling per cell: a cell holding 3 wood fires AddItem for wood with 6.
                        _addItem.Fire(cell.Thing.Uid.Uid, 2 * cell.Quantity);
                    }
                }

                CloseWindow();

                _analytics.Event("dropContainer.boost",
                    new System.Collections.Generic.Dictionary<string, object> {{"name", _container.Name}});
            }
            else if (advertiseResult == Result.NoInternet)
            {
                // A missing connection is treated like declining: items are granted at normal
                // quantity.
                OnClose();
            }
        }

        private void OnClose()
        {
            // Null cells and cells without a thing are skipped.
            foreach (Cell cell in _container.ItemsToDrop.Cells)
            {
                if (cell != null && cell.Thing != null)
                {
                    _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                }
            }

            CloseWindow();
        }

        private void CloseWindow()
        {
            _statisticsInc.Fire("interface.backpack.exit");
            // Loot statistic keyed by the container's uid.
            _statisticsInc.Fire("player.loot." + _container.Uid);

            _transitions.Back.Fire();
            _stateChange.Fire(ScreenState.None);
            // The container is destroyed last, after the back transition and the state reset.
            _containerManager.Destroy(_container);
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
