/*
 * Drives a crafting station window that switches between a recipe list and a station view with one
 * output cell, a timer and a progress slider. Listen stores the backpack storage, the recipes and
 * the selection callback, and must run before OpenRecipiesPanel or Refresh, which read them.
 * OpenRecipiesPanel builds or reuses one recipe cell per recipe and marks whether the backpack
 * holds enough to craft it; Refresh later updates only that flag. OpenCraftWindow shows the chosen
 * recipe's first result in the "Output" container that ContainerRegister adds to the base panel's
 * containers.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIManufacturePanel
        : UIStationAbstractPanel
    {
        public bool RecipieWindowOpen
        {
            get
            {
                // If reading activeSelf throws a NullReferenceException, it is logged and the
                // window counts as closed.
                try
                {
                    return _recipiesPanel.activeSelf;
                }
                catch (NullReferenceException e)
                {
                    Debug.LogError("[UIManufacturePanel] " + e.Message);
                    return false;    
                }
            }
        }
        
        [Header("----- Station Component -----")]

        [SerializeField] private GameObject _recipiesPanel;
        [SerializeField] private GameObject _stationPanel;

        [Header("----- Cells Setting -----")]

        [SerializeField] private GameObject _recieptIcon;
        [SerializeField] private UIDragItemCell _cellOutputPrefab;
        [SerializeField] private UIDragContainerDisplay _gridOutput;
        [SerializeField] private GridLayoutGroup _gridReciepts;
        [SerializeField] private ScrollRect _dragScroll;

        private UIRecipieCell[] _stationRecipies;
        private string _currentRecipies;

        [Header("----- Other Setting ------")]

        [SerializeField] private UISimpleButton _reciepts;
        [SerializeField] private Text _timer;
        [SerializeField] private Slider _progress;

        [Inject] private UpdateInterfaceTree _updateInterfaceTree;
        [Inject] private DiContainer _container;

        private IStorage _backpackStorage;
        private StationRecipe[] _recipies;
        private Action<int> _onRecieptSelect;

        public void Listen(string headerLable, 
            IStorage backpackStorage, 
            StationRecipe[] recipies, 
            Action onRecipes,
            Action onSpeedUp, 
            Action onCollect,
            Action<int> onRecieptSelect,
            UIDragItem dragItem)
        {
            // The base overload wires the header, collect, speed-up and drag handling; this one
            // adds the recipes button and the data the recipe list needs.
            Listen(headerLable, onCollect, dragItem, onSpeedUp);
            _reciepts.Listen(onRecipes);
            _backpackStorage = backpackStorage;
            _recipies = recipies;
            _onRecieptSelect = onRecieptSelect;
        }

        public override void ContainerRegister()
        {
            base.ContainerRegister();
            // Registered under the key "Output", which OpenCraftWindow looks up.
            _containers.Add("Output", new Container(_cellOutputPrefab, _gridOutput));
        }

        public override void Unlisten()
        {
            _reciepts.Unlisten();
            UnlistenRecipies();
            base.Unlisten();
        }

        private void UnlistenRecipies()
        {
            if (_stationRecipies == null)
                return;
            
            foreach (var item in _stationRecipies)
            {
                if (item == null)
                    continue;
                item.Unlisten();    
            }
        }

        public void OpenRecipiesPanel()
        {
            _recipiesPanel.SetActive(true);
            _stationPanel.SetActive(false);
            
            // The cell array is sized on first open and only grows afterwards, so cells from a
            // longer earlier list are kept for reuse.
            if (_stationRecipies == null)
                _stationRecipies = new UIRecipieCell[_recipies.Length];
            
            if (_recipies.Length > _stationRecipies.Length)
                Array.Resize(ref _stationRecipies, _recipies.Length);
            
            int i = 0;
            foreach (var recipe in _recipies)
            {
                UIRecipieCell reciept = _stationRecipies[i];
                // An empty slot gets a new cell, instantiated through the DI container under the
                // recipes grid; an existing cell is refilled and shown again.
                if (reciept == null)
                {
                    Ingredient ingredient = recipe.Result[0];
                    GameObject obj = _container.InstantiatePrefab(_recieptIcon, _gridReciepts.transform);
                    reciept = obj.GetComponent<UIRecipieCell>();
                    // CanCreate is checked against the backpack cells, so the cell reflects
                    // whether the carried items suffice for the recipe.
                    reciept.Set(recipe, recipe.CanCreate(_backpackStorage.Cells));
                    // Interactable Uid is "Recipe" followed by the first result's thing Uid.
                    reciept.InteractableComponent.SetComponentUid("Recipe" + ingredient.Thing.Uid);
                    // Copying i gives each lambda its own index; capturing i itself would make
                    // every cell report the final count.
                    var index = i;
                    reciept.Listen(() => _onRecieptSelect(index));
                }
                else
                {
                    Ingredient ingredient = recipe.Result[0];
                    reciept.Set(recipe, recipe.CanCreate(_backpackStorage.Cells));
                    reciept.InteractableComponent.SetComponentUid("Recipe" + ingredient.Thing.Uid);
                    var index = i;
                    reciept.Listen(() => _onRecieptSelect(index));
                    reciept.gameObject.SetActive(true);
                }

                _stationRecipies[i] = reciept;
                i++;
            }

            // Leftover cells are hidden: with 5 cells and 3 recipes, cells 3 and 4 are switched
            // off.
            if (i < _stationRecipies.Length)
            {
                for (var j = i; j < _stationRecipies.Length; j++)
                {
                    UIRecipieCell reciept = _stationRecipies[j];
                    reciept.gameObject.SetActive(false);
                }
            }
        }

        public void Refresh()
        {
            try
            {
                // Only the craftable flag is updated, and only while the list is open; cells are
                // matched to recipes by position, as OpenRecipiesPanel laid them out.
                if (RecipieWindowOpen)
                {
                    int i = 0;
                    foreach (var recipe in _recipies)
                        _stationRecipies[i++]
                            .CanCreate(recipe.CanCreate(_backpackStorage.Cells));
                }
            }
            catch (NullReferenceException)
            {
                Debug.LogError("[UIManufacturePanel][Refresh] Null exception");
            }
        }

        public override void OpenCraftWindow(StationRecipe reciept)
        {
            _recipiesPanel.SetActive(false);
            _stationPanel.SetActive(true);
            base.OpenCraftWindow(reciept);
            // Only the first cell and first interactable of the output container are used.
            var container = GetConteiner("Output");

            var outputCell = container.Cells[0];
            var interactableOutput = container.Interactable[0];
            _descriptions[container.Cells[0]].SetItem((reciept.Result[0].Item));
            var ingredient = reciept.Result[0];
            outputCell.SetBackground(
                ingredient.Item.Icon, 
                ingredient.Amount.ToString());

            // Uid is "Output" plus the result's thing Uid, alongside the "Recipe" prefix used on
            // list cells.
            interactableOutput.SetComponentUid("Output" + ingredient.Thing.Uid);
        }

        public void Set(long time, float progress)
        {
            // The base panel's Format renders the time; progress goes straight to the slider.
            _timer.text = Format(time);
            _progress.value = progress;
        }

        public void HideRecipiesButton()
        {
            _reciepts.gameObject.SetActive(false);
        }
        
        public void ShowRecipiesButton()
        {
            if (_reciepts == null)
                return;
            _reciepts.gameObject.SetActive(true);
        }
    }
}
