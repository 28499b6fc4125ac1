/*
 * Window in which the current interaction object either gives items to the player or takes items
 * from the player, depending on the current event's rule. Attach builds a standalone Storage
 * holding the object's item counts and shows it. Listen picks the button action: OnGiveAll by
 * default, OnTakeAll when the rule is Take. Giving goes through AddItemGroup, which calls
 * CloseWithTake once the backpack has room. Taking goes through TryRemoveItems, whose OnEnough
 * callback records the take, removes the counts from the backpack, clears the storage and goes
 * back.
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
    using ItemsPurchase;
    using static ItemsPurchase.Signals;
    using JetBrains.Annotations;
    using Survival;
    using Survival.Controllers;
    using Survival.Signals;
    using Survival.Views.UIPanels;
    using Survival.Windows;
    using Things.Models;
    using UnityEngine;
    using Zenject;

    [UsedImplicitly]
    public class SomebodyGiveYouItemManager : IBackpack, IPanel
    {
        private readonly UIDropContainerPanel _view;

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
        /// Maps item uid to quantity, taken from InteractionManager and enumerated in the same
        /// order as the storage cells.
        /// </summary>
        private Dictionary<string, int> _items;

        private Storage _storage;

        public string Uid => "ItemGiver";

        public SomebodyGiveYouItemManager(UIDropContainerPanel view, 
            LocalizationManager localization,
            ScreenStateChange stateChange,
            AddItemGroup addItemGroup,
            OnBack onBack,
            InteractionManager interactionManager,
            Items itemsDb, 
            StackContainer backpack, 
            TryRemoveItems removeItems,
            UpdateInterfaceTree interfaceTree)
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
            _items = _interactionManager.Items;
            _storage = CreateStorage(_items);
            _view.Set(_storage);
            _view.ShowVideoButton(false);
            Refresh();
        }

        /// <summary>
        /// Creates one cell per dictionary entry and fills the cells in enumeration order. For
        /// example, {wood:3, stone:2} yields cell 0 holding 3 wood and cell 1 holding 2 stone.
        /// </summary>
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
            var eventType = _interactionManager.GetCurrentEvent().Rule;
            
            // ElementAt(i) and Cells[i] line up because both follow the enumeration order used in
            // CreateStorage.
            for (int i = 0; i < _items.Count; i++)
            {
                var item = _items.ElementAt(i);
                var cell = _storage.Cells[i];
                var name = _localization.Get($"{cell.Thing.Uid}.Name");
                var collapsed = eventType == Model.InteractionRules.Take
                                && !CheckItem(item);
                _view.Refresh();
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
            // Give is the default action and description key; the Take rule switches both.
            System.Action onButton = OnGiveAll;
            var secondText = "ContainerOpened.Description3";

            if (@event.Rule == Model.InteractionRules.Take)
            {
                onButton = OnTakeAll;
                secondText = "ContainerOpened.Description4";
            }

            var sprite = Other.UISupport.UISupport.GetSprite(@event.Picture);
            
            _view.Listen(name, sprite, onButton, 
                null, null, 
                null, null, 
                buttonKeyEvent, secondText);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnTakeAll()
        {
            // One ingredient per cell. CreateStorage fills every cell, so each Thing is set.
            var ingredients = new Ingredient[_storage.Cells.Length];

            for (int i = 0; i < ingredients.Length; i++)
            {
                ingredients[i] = new Ingredient
                {
                    Amount = _storage.Cells[i].Quantity,
                    Item = _storage.Cells[i].Thing,
                    Thing = _storage.Cells[i].Thing.Uid
                };
            }
            
            var data = new ItemsPurchaseManager.IngredientData
            {
                Ingredients = ingredients,
                OnEnough = OnEnoughIngredients,
                Placement = "buy.ingridients.questObject"
            };
            // Nothing leaves the backpack here; removal happens only in OnEnoughIngredients, which
            // is passed to TryRemoveItems as the callback.
            _removeItems.Fire(data);
            
        }

        private void OnEnoughIngredients()
        {
            // The take is recorded first, then the counts are removed from the backpack, the
            // storage is cleared and the window goes back.
            _interactionManager.ObjectTakeItem();
            
            foreach (var cell in _storage.Cells)
            {
                _backpack.Remove(cell.Thing.Uid, cell.Quantity);
            }

            _storage.Clear(true);
            _onBack.Fire();
        }

        private void OnGiveAll()
        {
            // Only non-empty cells are offered to the backpack.
            var cells = _storage.Cells.Where(c => c != null && c.Thing != null).ToArray();
            var data = new InventoryObserver.Data
            {
                Cells = cells,
                OnSpaceEnough = CloseWithTake,
                Placement = "GiveYouItems." + _storage.Uid
            };
            
            // The window closes only through CloseWithTake, once the group reports enough space.
            _addItemGroup.Fire(data);
        }

        /// <summary>
        /// True when the backpack holds at least the listed quantity of that uid.
        /// </summary>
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

        /// <summary>
        /// Goes back one window, then resets the screen state to None.
        /// </summary>
        private void CloseWindow()
        {
            _onBack.Fire();
            _stateChange.Fire(ScreenState.None);
        }
    }
}
