/*
 * Shows the main inventory and the belt together, with use, split and remove buttons whose
 * highlight the caller sets, a currency label and an inventory-full notice. On Awake it moves the
 * injected inventory selecter under this panel. It then adds interaction components to every
 * inventory and belt cell, giving each a uid taken from the item in that storage cell or from the
 * cell index. Inventory cells also get an end-drag handler that fires the cell's interaction click
 * when an item is dropped onto a belt cell. Display callbacks are connected with Listen and
 * released with Unlisten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Widgets;
using Other;
using Survival.Widgets;
using UnityEngine;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UIInventoryPanel : AbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _inventory;
        [SerializeField] private UIDragContainerDisplay _belt;
        [SerializeField] private Text _dublon;
        [SerializeField] private UISimpleButton _use;
        [SerializeField] private UISimpleButton _split;
        [SerializeField] private UISimpleButton _remove;
        [SerializeField] private UIElementHighlight _useButton;
        [SerializeField] private UIElementHighlight _splitButton;
        [SerializeField] private UIElementHighlight _removeButton;
        [SerializeField] private Text _inventoryFull;

        [Inject] private InteractableSelecterInventory _selecterInventory;
        [Inject] private UpdateInterfaceTree _interfaceTree;
        [Inject] private DiContainer _di;
        
        
        /// <summary>
        /// Both storages are read during Awake, so SetInventory and SetBelt must have assigned them
        /// by then.
        /// </summary>
        private IStorage _inventoryStorage;
        private IStorage _beltStorage;
        
        /// <summary>
        /// Filled in step with _inventorySimple, one entry per inventory display cell, so index i
        /// names the same cell in both lists.
        /// </summary>
        private List<InteractableComponentInventory> _interactableList = new List<InteractableComponentInventory>();
        
        List<InteractableComponent> _inventorySimple = new List<InteractableComponent>();
        List<InteractableComponent> _beltSimple = new List<InteractableComponent>();

        void Awake()
        {
            // Reparenting with worldPositionStays false keeps the selecter's local layout, and
            // moving it to the last sibling draws it above the cells.
            _selecterInventory.transform.SetParent(transform, false);
            _selecterInventory.transform.SetAsLastSibling();
            InitializeInteractableInventory();
            InitializeInteractableBelt();
            // The tree update fires once, after both cell sets have their components.
            _interfaceTree.Fire();
        }

        public void SetBlink(bool cond, int index)
        {
            _inventory.Cells[index].SetBlink(cond);
        }

        void InitializeInteractableInventory()
        {
            // Loops over the display cells and uses the same index for the storage, so the storage
            // needs at least as many cells as the display.
            int count = _inventory.Cells.Count;
            for (int i = 0; i < count; i ++)
            {
                var uiCellTest = _inventory.Cells[i];
                // Components are added without checking for existing ones, and this runs from
                // Awake.
                var interactable = uiCellTest.gameObject.AddComponent<InteractableComponentInventory>();
                var cell = _inventoryStorage.Cells[i];
                // Adds the ToBelt prefix to the item uid or index; for example, an empty cell 4
                // gets "ToBelt4".
                var componentUid = cell.Thing != null ? "ToBelt" + cell.Thing.Uid.Uid : "ToBelt" + i;
                // Belt cell 1 is the target transform, so the belt must have at least two cells.
                interactable.Set(componentUid, _belt.Cells[1].transform);
                uiCellTest.ListenEndDrag(interactable.OnStart, obj =>
                {
                    // The drop only counts if its target is one of the belt cells' own game
                    // objects; a drop elsewhere leaves the selection unchanged.
                    var any = _belt.Cells.Any(f => f.gameObject == obj);
                    if (any)
                    {
                        // Clicks, then clears the selection both visually and through IsSelected,
                        // so the interaction is not left selected after the drop.
                        interactable.OnClick();
                        interactable.Deselect();
                        interactable.IsSelected = false;
                    }
                });
                
                _di.Inject(interactable);
                _interactableList.Add(interactable);
                var interactableSimply = uiCellTest.gameObject.AddComponent<InteractableComponent>();
                // The plain component uses the bare uid without the ToBelt prefix.
                componentUid = cell.Thing == null ? i.ToString() : cell.Thing.Uid.Uid;
                interactableSimply.SetComponentUid(componentUid);
                _di.Inject(interactableSimply);
                _inventorySimple.Add(interactableSimply);
            }
        }
        
        void InitializeInteractableBelt()
        {
            int count = _belt.Cells.Count;
            for (int i = 0; i < count; i++)
            {
                var uiCellTest = _belt.Cells[i];
                var interactable = uiCellTest.gameObject.AddComponent<InteractableComponentInventory>();
                // Belt interactables get index uids such as "inventory0" and are not kept in a
                // list, so RefreshInteractable never renames them.
                interactable.Set($"inventory{i}", _belt.Cells[1].transform);
                _di.Inject(interactable);
                var interactableSimply = uiCellTest.gameObject.AddComponent<InteractableComponent>();
                var cell = _beltStorage.Cells[i];
                var componentUid = cell.Thing == null ? i.ToString() : cell.Thing.Uid.Uid;
                interactableSimply.SetComponentUid(componentUid);
                _di.Inject(interactableSimply);
                _beltSimple.Add(interactableSimply);
            }
        }

 
        public void SetInventory(IStorage storage)
        {
            _inventoryStorage = storage;
            _inventory.Initialize(storage);
        }
        
        public void SetBelt(IStorage storage)
        {
            _beltStorage = storage;
            _belt.Initialize(storage);
        }
        
        public void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag, Action<int, IStorage> onBelt, Action<int, IStorage> onBeltDrag, Action onUse, Action onSplit, Action onRemove, UIDragItem dragItem)
        {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
            _belt.Listen(onBelt, onBeltDrag, dragItem);
            _use.Listen(onUse);
            _split.Listen(onSplit);
            _remove.Listen(onRemove);
        }

        public override void Unlisten()
        {
            _inventory.Unlisten();
            _belt.Unlisten();
            _use.Unlisten();
            _split.Unlisten();
            _remove.Unlisten();
        }

        public void SetDublon(int count)
        {
            _dublon.text = count.ToString();
        }

        /// <summary>
        /// Redraws only the two displays; component uids are renewed by RefreshInteractable.
        /// </summary>
        public void Refresh()
        {
            _belt.Refresh();
            _inventory.Refresh();
        }

        /// <summary>
        /// Rebuilds each inventory cell's uids from the current storage, using the same prefix
        /// rules as the initializers. It then renames the belt components by item uid or index and
        /// fires one tree update at the end.
        /// </summary>
        void RefreshInteractable()
        {
            int count = _interactableList.Count;
            for (int i = 0; i < count; i++)
            {
 
                // Needs the storage to still hold at least as many cells as were initialized.
                var cell = _inventoryStorage.Cells[i];
                var componentUid = cell.Thing != null ? cell.Thing.Uid.Uid : i.ToString();
                _interactableList[i].Set("ToBelt" + componentUid, _belt.Cells[1].transform);
                _inventorySimple[i].SetComponentUid(componentUid);
            }

            count = _beltSimple.Count;
            for (int i = 0; i < count; i++)
            {
                var cell = _beltStorage.Cells[i];
                var componentUid = cell.Thing == null ? i.ToString() : cell.Thing.Uid.Uid;
                _beltSimple[i].SetComponentUid(componentUid);
            }
            _interfaceTree.Fire();
        }
        
        public void SetUse(bool actual)
        {
            if (actual)
                _useButton.SetHighlight();
            else
                _useButton.SetDefault();
        }

        public void SetSplit(bool actual)
        {
            if (actual)
                _splitButton.SetHighlight();
            else 
                _splitButton.SetDefault();
        }

        public void SetRemove(bool actual)
        {
            if (actual)
                _removeButton.SetHighlight();
            else
                _removeButton.SetDefault();
        }

        /// <summary>
        /// Returns all three buttons to their default look.
        /// </summary>
        public void Deselect()
        {
            _useButton.SetDefault();
            _splitButton.SetDefault();
            _removeButton.SetDefault();
        }

        public bool IsActive()
        {
            // Uses activeSelf, so a panel under a hidden parent still reports active.
            return gameObject.activeSelf;
        }

        public void ShowInventoryFull(bool cond)
        {
            // Toggles only when the state differs, which avoids redundant SetActive calls.
            if (_inventoryFull.gameObject.activeSelf != cond)
            {
                _inventoryFull.gameObject.SetActive(cond);
            }
        }
    }
}
