/*
 * Unity panel for the hand-over window. It shows an inventory display the player drags into, the
 * object's name, a wanted-items line, and fixed slots listing each wanted item with its quantity
 * and localized name. The manager calls SetInventory, Listen and both Refresh overloads; the
 * overload taking a name re-binds the storage before the parameterless one redraws the display.
 */
namespace InteractionObjects.Windows.InteractionWithItems
{
    using Acme.Gui.Abstractions;
    using Containers;
    using InteractableInterface.Signals;
    using InteractableInterface.StandartView;
    using JetBrains.Annotations;
    using Survival.Widgets;
    using Things.Models;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class UIInteractionWithItem : AbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _inventory;

        [SerializeField] private Text _name;

        [SerializeField] private Text _wantItem;

        [SerializeField] private UIUpgradableResultSlot[] _items;
        
        [SerializeField] private Text[] _itemsName;
        
        [Inject] private InteractableSelecterInventory _selecterInventory;

        [Inject] private UpdateInterfaceTree _interfaceTree;

        [Inject] private DiContainer _di;

        private IStorage _inventoryStorage;
        
        [NotNull]
        private System.Collections.Generic.List<InteractableComponentInventory> _interactableList = new System.Collections.Generic.List<InteractableComponentInventory>();
        [NotNull]
        private System.Collections.Generic.List<InteractableComponent> _inventorySimple = new System.Collections.Generic.List<InteractableComponent>();
        
        private void Awake()
        {
            // Moves the injected selector under this panel as its last sibling, so it draws above
            // the panel's other children.
            _selecterInventory.transform.SetParent(transform, false);
            _selecterInventory.transform.SetAsLastSibling();
        }

        public void SetInventory(IStorage storage)
        {
            _inventoryStorage = storage;
            _inventory.Initialize(storage);
        }

        public void Listen(System.Action<int, IStorage> onInventory, System.Action<int, IStorage> onInventoryDrag, UIDragItem dragItem)
        {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
        }
        public override void Unlisten()
        {
            _inventory.Unlisten();
        }
        
        public void Refresh()
        {
            _inventory.Refresh();
        }

        public void SetItems(Item[] itemsForTake, int[] quantity, string[] names)
        {
            // Slots beyond the number of wanted items are hidden. With 4 slots and 2 items, slots
            // 2 and 3 become inactive; wanted items beyond the slot count are not shown.
            for (int i = 0; i < _items.Length; i++)
            {
                _items[i].gameObject.SetActive(i < itemsForTake.Length);
                // _itemsName is read with the same index, so it needs at least as many entries as
                // _items.
                _itemsName[i].gameObject.SetActive(i < itemsForTake.Length);

                if (i < itemsForTake.Length)
                {
                    _items[i].Set(itemsForTake[i], quantity[i], false, -1);
                    _itemsName[i].text = names[i];
                }
            }
        }

        public void Refresh(string name, string textWantItem, IStorage storage)
        {
            // Re-initializes the inventory with the given storage on every refresh.
            SetInventory(storage);
            _name.text = name;
            _wantItem.text = textWantItem;
        }
    }
}
