/*
 * Exchange window in which the current object offers InteractionManager.Items in return for
 * InteractionManager.Have. Attach builds a Storage for each dictionary and displays only the
 * required one. Refresh tints each required cell red when the backpack holds too few. The take
 * button sends the required items to TryRemoveItems. Once that reports enough, the manager records
 * the take, removes the required counts from the backpack, offers the offered cells to
 * AddItemGroup, clears the requirements and goes back. CloseWithTake records the give and closes
 * when the offered items fit.
 */
namespace InteractionObjects.Windows.Managers
{
    using System.Collections.Generic;
    using System.Linq;
    using Acme.Gui.Interfaces;
    using Acme.Gui.Signals;
    using Acme.Localization.Controllers;
    using Containers;
    using Containers.Controllers;
    using Containers.Models;
    using InteractableInterface.Signals;
    using InteractionObjects.Windows.View;
    using ItemsPurchase;
    using static ItemsPurchase.Signals;
    using JetBrains.Annotations;
    using Survival;
    using Survival.Controllers;
    using Survival.Signals;
    using Survival.Windows;
    using Things.Models;
    using UnityEngine;
    using Zenject;

    [UsedImplicitly]
    public class UnknownContainerManager : IBackpack, IPanel
    {
        private readonly UIUnknownContainer _view;

        private readonly LocalizationManager _localization;

        private readonly ScreenStateChange _stateChange;

        private readonly AddItemGroup _addItemGroup;

        private readonly OnBack _onBack;

        private readonly InteractionManager _interactionManager;

        private readonly Items _itemsDb;

        private readonly StackContainer _backpack;
        
        private readonly UpdateInterfaceTree _interfaceTree;

        private readonly TryRemoveItems _removeItems;

        /// <summary>
        /// Required items, uid to quantity, from InteractionManager.Have.
        /// </summary>
        private Dictionary<string, int> _require;

        /// <summary>
        /// Offered items, uid to quantity, from InteractionManager.Items.
        /// </summary>
        private Dictionary<string, int> _offer;

        private Storage _requireStorage;

        private Storage _offerStorage;

        public string Uid => "Exchange";

        public UnknownContainerManager(UIUnknownContainer view, 
            LocalizationManager localization,
            ScreenStateChange stateChange,
            AddItemGroup addItemGroup,
            OnBack onBack,
            InteractionManager interactionManager,
            Items itemsDb, 
            StackContainer backpack, 
            UpdateInterfaceTree interfaceTree,
            TryRemoveItems removeItems
            )
        {
            _view = view;
            _localization = localization;
            _stateChange = stateChange;
            _addItemGroup = addItemGroup;
            _onBack = onBack;
            _interactionManager = interactionManager;
            _itemsDb = itemsDb;
            _backpack = backpack;
            _interfaceTree = interfaceTree;
            _removeItems = removeItems;
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);

            _offer = _interactionManager.Items;
            _require = _interactionManager.Have;
            
            // Both storages are rebuilt on each Attach from the current InteractionManager data.
            _offerStorage = CreateStorage(_offer);
            _requireStorage = CreateStorage(_require);
            
            // Only the required storage is displayed; the offered storage is used when the
            // exchange completes.
            _view.Set(_requireStorage);

            Refresh();
        }

        private Storage CreateStorage(Dictionary<string, int> items)
        {
            var settings = new Containers.Models.Storage.Settings()
            {
                Size = items.Count
            };
            
            var storage = new Storage(settings);
            int index = 0;
            
            foreach (var pair in items)
            {
                storage.Cells[index].Put(_itemsDb.Get(pair.Key), pair.Value);
                index++;
            }

            return storage;
        }


        private void Refresh()
        {
            for (int i = 0; i < _require.Count; i++)
            {
                var item = _require.ElementAt(i);
                var cell = _requireStorage.Cells[i];
                var name = _localization.Get($"{cell.Thing.Uid}.Name");
                // Red when the backpack is short of the item, white otherwise. For example, 4 rope
                // needed against 2 in the backpack gives red.
                var collapsed = !CheckItem(item);
                
                _view.RefreshRequired(i, cell, name, collapsed ? Color.red : Color.white);
            }
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _interfaceTree.Fire();
            var name = _localization.Get(_interactionManager.CurrentObject.Uid, "Name");
            
            var @event = _interactionManager.GetCurrentEvent();
            
            var buttonKeyEvent = @event.ButtonKey;

            var id = _interactionManager.CurrentObject.Uid;

            // The object uid is passed as the view's description argument, which the view uses as
            // the localization group.
            _view.Listen(name, id, OnTakeAll, buttonKeyEvent);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnTakeAll()
        {
            // Keys and Values enumerate the dictionary in matching order, so ids[i] pairs with
            // quantitys[i].
            var ingredients = new Ingredient[_require.Count];
            var quantitys = _require.Values.ToArray();
            var ids = _require.Keys.ToArray();
            
            for (int i = 0; i < ingredients.Length; i++)
            {
                var item = _itemsDb.Get(ids[i]);
                ingredients[i] = new Ingredient
                {
                    Amount = quantitys[i],
                    Item = item,
                    Thing = item.Uid,
                };
            }
            
            var data = new ItemsPurchaseManager.IngredientData
            {
                Ingredients = ingredients,
                OnEnough = OnEnoughIngredients,
                Placement = "buy.ingridients.exchange"
            };
            // Nothing is removed here; OnEnoughIngredients runs only when TryRemoveItems calls it
            // back.
            _removeItems.Fire(data);
            
        }

        private void OnEnoughIngredients()
        {
            _interactionManager.ObjectTakeItem();
            
            foreach (var cell in _requireStorage.Cells)
            {
                _backpack.Remove(cell.Thing.Uid, cell.Quantity);
            }

            // The offered items go to the backpack only after the required items have been
            // removed.
            var cells = _offerStorage.Cells.Where(c => c != null && c.Thing != null).ToArray();
            var data = new InventoryObserver.Data
            {
                Cells = cells,
                OnSpaceEnough = CloseWithTake,
                Placement = "Interaction." + _interactionManager.CurrentObject.Uid
            };
            
            _addItemGroup.Fire(data);
            // Requirements are cleared and the window goes back straight after AddItemGroup is
            // fired; CloseWithTake follows only if AddItemGroup reports enough space.
            _require.Clear();
            _onBack.Fire();
        }

        private bool CheckItem(KeyValuePair<string, int> item)
        {
            var count = _backpack.Count(item.Key);
            return count >= item.Value;
        }

        private void CloseWithTake()
        {
            _interactionManager.ObjectGiveItem();
            CloseWindow();
        }

        private void CloseWindow()
        {
            _onBack.Fire();
            _stateChange.Fire(ScreenState.None);
        }
    }
}
