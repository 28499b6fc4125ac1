/*
 * Drives a window in which the player hands items to the current interaction object. Attach reads
 * the required counts from InteractionManager and creates a fixed-size stack container with one
 * cell per required item type; Listen registers that storage with SelectionManager and hooks up
 * the view callbacks. Every drag is then checked. When the container covers every requirement, the
 * object takes the items, any surplus goes back through AddItemInsensibly, the storage is emptied
 * and OnBack closes the window. When every cell is filled but a requirement still fails, the
 * NoHaveItem window opens with the required counts.
 */
namespace InteractionObjects.Windows.InteractionWithItems
{
    using System.Collections.Generic;
    using System.Text;
    using Acme.Gui.Controllers;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Acme.Localization.Controllers;
    using Containers;
    using Containers.Controllers;
    using Containers.Models;
    using JetBrains.Annotations;
    using Survival;
    using Survival.Controllers;
    using Survival.Signals;
    using Survival.Widgets;
    using Things.Models;
    using UnityEngine;
    using Zenject;

    [UsedImplicitly]
    public class InteractionWithItemsManager : IBackpack, IPanel
    {
        private readonly UIInteractionWithItem _view;

        private readonly SelectionManager _selection;

        private readonly InteractionManager _interactionManager;

        private readonly LocalizationManager _localization;

        private readonly OnBack _onBack;

        private readonly Transitions _transitions;

        private readonly ContainersFactory _containersFactory;

        private readonly AddItemInsensibly _addItemInsensibly;
        
        private readonly Items _itemsDb;
        
        private readonly UIDragItem _dragItem;

        private IStorage _storage;

        private StackContainer _container;

        /// <summary>
        /// Maps item uid to required quantity. It is reread from InteractionManager on Attach and
        /// on every Refresh.
        /// </summary>
        private Dictionary<string, int> _needItems;

        public string Uid => "NpcBackpack";

        public InteractionWithItemsManager(UIInteractionWithItem view,
            UIDragItem dragItem, 
            SelectionManager selection, 
            InteractionManager interactionManager, 
            LocalizationManager localization, 
            OnBack onBack, 
            Transitions transitions, 
            ContainersFactory containersFactory, 
            AddItemInsensibly addItemInsensibly, Items itemsDb)
        {
            _view = view;
            _selection = selection;
            _interactionManager = interactionManager;
            _localization = localization;
            _onBack = onBack;
            _transitions = transitions;
            _containersFactory = containersFactory;
            _addItemInsensibly = addItemInsensibly;
            _itemsDb = itemsDb;
            _dragItem = dragItem;
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _needItems = _interactionManager.Items;
            // One cell per required item type, not resizable. The container uid is "NpcBackpack_"
            // followed by the current object's uid.
            _storage = CreateContainer(_needItems.Count, _interactionManager.CurrentObject.Uid);
            _view.SetInventory(_storage);
        }

        private IStorage CreateContainer(int size, string uid)
        {
            var settings = new Containers.Models.Storage.Settings
            {
                Size = size,
                Uid = "NpcBackpack_" +uid,
                Resizable = false
            };
            _container = _containersFactory.Stack(settings);
            return _container.Storage;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Listen must follow Attach, because it registers _storage, which Attach creates.
            _selection.Register(new[] {_storage});
            _selection.Listen(Refresh);
            _view.Listen(OnInventoryClick, OnInventoryDrag, _dragItem);
            _selection.Refresh();
            Refresh();
        }

        public void Unlisten()
        {
            // Unregisters the same storage instance that Listen registered.
            _selection.Unlisten(Refresh);
            _selection.Unregister(new[] { _storage });
            _view.Unlisten();
        }

        private void OnInventoryClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnInventoryDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);

            // The checks run after the selection manager has handled the drag.
            if (CheckItems(storage))
            {
                _interactionManager.ObjectTakeItem();
                ReturnExcessItems(storage);
                // The storage is cleared only after ReturnExcessItems has read the cell
                // quantities; clearing first would leave nothing to compare.
                storage.Clear(false);
                _onBack.Fire();
            }
            else if (CheckAllNotEmpty(storage))
            {
                // Reached only when every cell holds an item but some requirement is unmet, so a
                // partly filled container never shows the popup.
                _transitions.NoHaveItem.Fire(_needItems);
            }
        }

        private void ReturnExcessItems(IStorage storage)
        {
            foreach (Cell cell in storage.Cells)
            {
                // Compares each cell against the requirement for its uid. For example, with 3 wood
                // needed and a cell holding 5, the remaining 2 wood are returned to the player.
                var need = _needItems[cell.Thing.Uid.Uid];

                if (cell.Quantity > need)
                {
                    _addItemInsensibly.Fire(cell.Thing.Uid.Uid, cell.Quantity - need);
                }
            }
        }

        private bool CheckAllNotEmpty(IStorage storage)
        {
            for (int i = 0; i < storage.Cells.Length; i++)
            {
                if (storage.Cells[i] == null
                    || storage.Cells[i].Thing == null)
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns false on any empty cell. Otherwise it sums quantities per uid across all cells,
        /// so two cells of 2 and 3 stones count as 5, and then requires every needed uid to reach
        /// its quantity.
        /// </summary>
        private bool CheckItems(IStorage storage)
        {
            var exist = new Dictionary<string, int>();
            
            for (int i = 0; i < storage.Cells.Length; i++)
            {
                if (storage.Cells[i] == null 
                    || storage.Cells[i].Thing == null)
                    return false;

                int prevQuantity;
                // TryGetValue leaves prevQuantity at 0 for a uid seen for the first time.
                exist.TryGetValue(storage.Cells[i].Thing.Uid.Uid, out prevQuantity);
                exist[storage.Cells[i].Thing.Uid.Uid] = prevQuantity + storage.Cells[i].Quantity;
            }

            foreach (var needItemPair in _needItems)
            {
                var curValue = 0;
                
                // Uids that are in the storage but not required are ignored; only missing or short
                // required uids fail the check.
                if (!exist.TryGetValue(needItemPair.Key, out curValue))
                {
                    Debug.Log("в сторадже нету " + needItemPair.Key) ;
                    return false;//in storage item not exists
                }

                Debug.Log("в ячейке " + curValue);
                
                if (curValue < needItemPair.Value)
                {
                    Debug.Log("слишком мало "+curValue+"<"+needItemPair.Value) ;
                    return false;//item quantity is not enought 
                }
            }

            return true;
        }

        private void Refresh()
        {
            string name = _localization.Get(_interactionManager.CurrentObject.Uid, "Name");
            // Requirements are reread on each refresh, so changes in InteractionManager appear on
            // the next selection refresh.
            _needItems = _interactionManager.Items;
            
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(name).Append(" ")
                .Append(_localization.Get("Npc", "WantItem"))
                .Append("\n");

            // Three parallel arrays in dictionary enumeration order, which the view pairs by
            // index.
            var items = new Item[_needItems.Count];
            var quantity = new int[_needItems.Count];
            var names = new string[_needItems.Count];
            
            var index = 0;
            foreach (var needItemPair in _needItems)
            {
                items[index] = _itemsDb.Get(needItemPair.Key);
                quantity[index] = needItemPair.Value;
                names[index] = _localization.Get(needItemPair.Key, "Name");
                
                index++;
            }
            
            _view.SetItems(items, quantity, names);
            
            _view.Refresh(name, stringBuilder.ToString(), _storage);
            // The call above re-binds the inventory display to _storage before this call redraws
            // it.
            _view.Refresh();
        }

        /// <summary>
        /// Holds the open signal for the NoHaveItem window, created from WindowsController with the
        /// required counts as its payload type.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem.NoHaveItemManager, Dictionary<string, int>> NoHaveItem;

            public Transitions(WindowsController window)
            {
                NoHaveItem = window.Window<DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem.NoHaveItemManager, Dictionary<string, int>>();
            }
        }
    }
}
