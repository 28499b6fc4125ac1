/*
 * Drives an inventory panel whose backpack can be enlarged by purchase. It binds a storage to the
 * drag display, shows a currency buy button or a video buy button with a cost label, and attaches
 * interaction components to each cell. Refresh(cost, storage) rebinds the storage and creates or
 * reuses the per-cell components. The parameterless Refresh redraws the display and only renews
 * the component uids, so the two-argument form must run first for any components to exist.
 * Callbacks are wired through Listen and released through Unlisten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Containers;
using InteractableInterface.Models;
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
using Survival.UIController;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class UIInventoryPanelExtendable : AbstractPanel
{
    [SerializeField] private UIDragContainerDisplay _inventory;
    [SerializeField] private UISimpleButton _buyCells;
    [SerializeField] private UISimpleButton _buyVideo;
    [SerializeField] private Text _cost;
    [SerializeField] private ScrollToObject _scroll;
    [SerializeField] private NewInventorySizeFitter _fitter;
    [SerializeField] private GameObject _line;

    [Inject] private UpdateInterfaceTree _interfaceTree;
    [Inject] private DiContainer _di;
    
    /// <summary>
    /// Assigned by SetInventory; every per-cell loop below reads its cell count, so it must be set
    /// before either Refresh overload runs.
    /// </summary>
    private IStorage _inventoryStorage;
    
    /// <summary>
    /// Entry i belongs to display cell i, and _inventorySimple follows the same index rule.
    /// </summary>
    private List<InteractableComponentInventory> _interactableList = new List<InteractableComponentInventory>();
        
    List<InteractableComponent> _inventorySimple = new List<InteractableComponent>();
    
    public void SetBlink(bool cond, int index)
    {
        _inventory.Cells[index].SetBlink(cond);
    }
    
    
    /// <summary>
    /// Walks the storage cells and uses the same index for the display cells, so the display needs
    /// at least as many cells as the storage. Existing components are looked up before new ones are
    /// added, so a rerun after a resize reuses them instead of stacking duplicates. The lists are
    /// cleared first so they are rebuilt rather than appended to.
    /// </summary>
    void InitializeInteractableInventory()
    {
        _interactableList.Clear();
        _inventorySimple.Clear();
        int count = _inventoryStorage.Cells.Length;
        for (int i = 0; i < count; i ++)
        {
            var uiCellTest = _inventory.Cells[i];
            
            var interactable = uiCellTest.gameObject.GetComponent<InteractableComponentInventory>();
            
            if(interactable == null)
                interactable = uiCellTest.gameObject.AddComponent<InteractableComponentInventory>();
            
            _di.Inject(interactable);
            _interactableList.Add(interactable);
            var interactableSimply = uiCellTest.gameObject.GetComponent<InteractableComponent>();
            if(interactableSimply==null)
            {
                interactableSimply = uiCellTest.gameObject.AddComponent<InteractableComponent>();
                // The hand direction is set only on a freshly added component; a reused one keeps
                // its earlier setting.
                interactableSimply.SetDirection(InteractableHandForcedDirection.FromParentCenter);    
            }
            
            var cell = _inventoryStorage.Cells[i];
            // An empty cell is identified by its index, so cell 3 gets "3"; a filled cell uses its
            // thing's uid.
            var componentUid = cell.Thing == null ? i.ToString() : cell.Thing.Uid.Uid;
            interactableSimply.SetComponentUid(componentUid);
            _di.Inject(interactableSimply);
            _inventorySimple.Add(interactableSimply);
        }

    }
    
    
    public void SetInventory(IStorage storage)
    {
        Debug.Log("UIInventoryPanelExtendable.SetInventory==============>  " + gameObject.name);
        _inventoryStorage = storage;
        _inventory.Initialize(storage);
    }

    public virtual void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag, Action onBuy, Action onBuyVideo, UIDragItem dragItem)
    {
        _inventory.Listen(onInventory, onInventoryDrag, dragItem);
        _buyCells.Listen(onBuy);
        _buyVideo.Listen(onBuyVideo);
        _scroll.MoveToObject(1);
    }

    public override void Unlisten()
    {
        _inventory.Unlisten();
        _buyCells.Unlisten();
        _buyVideo.Unlisten();
    }


    public void Refresh()
    {
        Debug.Log("UIInventoryPanelExtendable.Refresh==============>  " + gameObject.name);
        _inventory.Refresh();
        RefreshInteractable();
    }
    
    public void Refresh(int cost, IStorage storage)
    {
        Debug.Log("UIInventoryPanelExtendable.Refresh2==============>  " + gameObject.name);
        SetInventory(storage);
        _cost.text = cost.ToString();
        // Runs after SetInventory so the loop counts the new storage's cells.
        InitializeInteractableInventory();
    }
    
    public void SetButtonVisible(bool buy, bool videoBuy, int extendSize)
    {
        _buyCells.gameObject.SetActive(buy);
        // The separator line shows if either button does.
        _line.SetActive(buy|videoBuy);
        _buyVideo.gameObject.SetActive(videoBuy);
        // With both buttons hidden the fitter gets 0 extra space whatever extendSize is: (false,
        // true, 80) passes 80, while (false, false, 80) passes 0.
        var extendedSize = !buy && !videoBuy ? 0 : extendSize;
        _fitter.Refresh(extendedSize);
    }

    void RefreshInteractable()
    {
        int count = _inventoryStorage.Cells.Length;
        for (int i = 0; i < count; i++)
        {
            var cell = _inventoryStorage.Cells[i];
            var componentUid = cell.Thing == null ? i.ToString() : cell.Thing.Uid.Uid;
            // The bounds checks let this run before InitializeInteractableInventory, or after the
            // storage has grown; cells without components are skipped.
            if (i < _inventorySimple.Count)
                _inventorySimple[i].SetComponentUid(componentUid);
            if (i < _interactableList.Count)
                _interactableList[i].SetComponentUid(componentUid);
        }
        // Fires one interface-tree update after all uids are renewed.
        _interfaceTree.Fire();
    }
}
