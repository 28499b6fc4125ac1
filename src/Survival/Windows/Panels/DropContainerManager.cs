/*
 * Shows the loot of the drop container that was current when the panel was attached, and hands
 * that loot to the inventory with one of two multipliers. Attach must run before Listen because
 * Attach captures the container, and Listen does nothing when none was current. Take all
 * multiplies by 1; Double multiplies by 2, but only after a successful video. Take then clears the
 * captured container, closes the window, resets the screen state, signals the removal and destroys
 * the container, so a second press finds null and returns.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers.Models;
using DefaultNamespace;
using DropContainers.Models;
using Other.UISupport;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIPanels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    // The backpack panel of an opened drop container (the one DropContainers.DropContainerManager opened last):
    // Take all moves its loot to the backpack, Double does it twice over for a video; either way the container
    // is used up and the window closes.
    public class DropContainerManager : IBackpack
    {
        public class Transitions
        {
            public readonly OnBack Back;

            public Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
            }
        }

        private const string Icon = "icon_box";

        private readonly UIDropContainerPanel _view;
        private readonly global::DropContainers.DropContainerManager _containers;
        private readonly LocalizationManager _localization;
        private readonly AdvertiseShow _advertise;
        private readonly AddItemGroup _addItems;
        private readonly ScreenStateChange _stateChange;
        private readonly StatisticsInc _statisticsInc;
        private readonly RemoveDropContainer _removeDropContainer;
        private readonly Transitions _transitions;

        /// <summary>
        /// Set in Attach and cleared by Take; null means there is nothing to show or take.
        /// </summary>
        private Container _container;

        public DropContainerManager(UIDropContainerPanel view, global::DropContainers.DropContainerManager containers,
            LocalizationManager localization, AdvertiseShow advertise, AddItemGroup addItems,
            ScreenStateChange stateChange, StatisticsInc statisticsInc, RemoveDropContainer removeDropContainer,
            Transitions transitions)
        {
            _view = view;
            _containers = containers;
            _localization = localization;
            _advertise = advertise;
            _addItems = addItems;
            _stateChange = stateChange;
            _statisticsInc = statisticsInc;
            _removeDropContainer = removeDropContainer;
            _transitions = transitions;
        }

        public string Uid => "DropContainer";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Captured here and not read again at take time, so Take works on the container that
            // was current when the panel was attached.
            _container = _containers.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            if (_container == null)
            {
                return;
            }

            _view.Set(_container.ItemsToDrop);
            var header = _localization.Get(_container.Uid, "Name");
            _view.Listen(header, UISupport.GetSprite(Icon), OnTakeAll, OnDouble, null, null, null);
            // The view shows a price of zero for doubling; the cost to the player is the video in
            // OnDouble.
            _view.SetDoubleCost(0);
            _view.Refresh();
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnTakeAll()
        {
            Take(1);
        }

        private void OnDouble()
        {
            // The loot is doubled only on Result.Success; any other result leaves the container as
            // it is and the panel open.
            _advertise.ShowVideo("container", result =>
            {
                if (result == Result.Success)
                {
                    Take(2);
                }
            });
        }

        // Hands the loot to the inventory (what does not fit waits there for room) and uses the container up.
        private void Take(int times)
        {
            // Copied to a local because the field is cleared below, before the container is
            // destroyed.
            var container = _container;
            if (container == null)
            {
                return;
            }

            // Null cells and cells without a thing are skipped. Each remaining stack goes into a
            // new Cell with its quantity scaled; for example, 3 planks with Double become one cell
            // of 6.
            var cells = container.ItemsToDrop.Cells.Where(x => x != null && x.Thing != null).Select(x =>
            {
                var cell = new Cell();
                cell.Put(x.Thing, x.Quantity * times);
                return cell;
            }).ToArray();
            _addItems.Fire(new InventoryObserver.Data
            {
                Cells = cells,
                OnSpaceEnough = () => { },
                Placement = "DropContainer." + container.Uid
            });

            // The statistic counts one loot per container uid, whatever the multiplier.
            _statisticsInc.Fire("player.loot." + container.Uid);
            // Cleared before the window closes, so any later Take or Listen on this panel returns
            // early.
            _container = null;
            _transitions.Back.Fire();
            _stateChange.Fire(ScreenState.None);
            _removeDropContainer.Fire();
            _containers.Destroy(container);
        }
    }
}
