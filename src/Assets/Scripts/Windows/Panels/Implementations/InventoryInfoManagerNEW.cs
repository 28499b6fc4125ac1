/*
 * Drives the inventory panel's equipment and belt columns. The constructor hands both storages to
 * the view and sets slot hints, and Initialize caches the player record. Listen then wires the
 * view's clicks and drags into the shared SelectionManager, together with one rule for picking
 * items up and one for putting them down: clothing may sit only in its matching equipment slot,
 * and the belt takes only tools and weapons. A put-in-player signal, or a drag onto the belt's
 * last cell, auto-places the selected item, trying the belt before equipment. Initialize must run
 * before Listen, because the first Refresh reads the cached player.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers;
using Containers.Controllers;
using Containers.Models;

using Save.Models;
using Survival.Controllers;
using Survival.Models;
using Survival.Player3d;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Enums;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Windows.Panels
{
    public class InventoryInfoManagerNEW : IInitializable, IBackpack, IPanel
    {
        /// <summary>
        /// Signals for opening the backpack panel and the rename popup, fetched once from the
        /// window controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackInfoManager> BackpackInfoPanel;
            public readonly OpenSignal<ChangeNamePopupManager> ChangeName;

            public Transitions(WindowsController window)
            {
                BackpackInfoPanel = window.Window<BackpackInfoManager>();
                ChangeName = window.Window<ChangeNamePopupManager>();
            }
        }

        private readonly UIInventoryInfoPanelNEW _view;
        private readonly PlayerManager _playerManager;
        private readonly PlayerStatus _status;
        private readonly SelectionManager _selectionManager;
        private readonly UIDragItem _dragItem;
        private readonly IStorage _equipment;
        private readonly IStorage _backpack;
        private readonly IStorage _belt;
        private readonly HudBeltManager _beltManager;
        private readonly Player3d.Player3dManager _player3DManager;
        private readonly PutInPlayer _putInPlayer;
        private readonly Transitions _transitions;

        /// <summary>
        /// Set only by Initialize; Refresh reads its Name, so it must be filled before the first
        /// Listen.
        /// </summary>
        private PlayerJson _player;
        /// <summary>
        /// Keeps Listen and Unlisten from registering the callbacks and filters twice or removing
        /// them twice.
        /// </summary>
        private bool _isListen;

        public InventoryInfoManagerNEW(
            UIInventoryInfoPanelNEW view,
            PlayerManager playerManager,
            PlayerStatus status,
            SelectionManager selectionManager,
            UIDragItem dragItem,
            [Inject(Id = "equipment")] IStorage equipment,
            [Inject(Id = "backpack")] IStorage backpack,
            [Inject(Id = "belt")] IStorage belt,
            PutInPlayer putInPlayer,
            Transitions transitions,
            HudBeltManager beltManager,
            Player3dManager player3DManager)
        {
            _view = view;
            _playerManager = playerManager;
            _status = status;
            _selectionManager = selectionManager;
            _dragItem = dragItem;
            _equipment = equipment;
            _backpack = backpack;
            _belt = belt;
            _beltManager = beltManager;
            _player3DManager = player3DManager;
            _putInPlayer = putInPlayer;
            _transitions = transitions;
            _view.SetEquipment(_equipment);
            _view.SetBelt(_belt);
            // The hint labels are constant strings, so they are set once here rather than on every
            // Listen.
            CreateHints();
            Debug.Log("Survival.Windows.Panels----InventoryInfoManagerNEW=======>  " + _view.name);
        }

        public string Uid => "InventoryInfoNEW";

        public void Initialize()
        {
            _player = _playerManager.GetPlayerJson();
        }

        /// <summary>
        /// Pick-up rule handed to the selection manager. A null container, or a storage that is
        /// neither equipment nor belt, always passes. From the belt, only a tool, weapon or
        /// long-ranged weapon passes, and never one in cell 3. From equipment, the item's kind must
        /// match the slot: Boots at index 3 passes, Boots at index 0 fails, and an empty equipment
        /// cell fails.
        /// </summary>
        private bool Filter(Cell cell, int index, CellContainer container)
        {
            if(container==null || container.Storage != _equipment)
            {
                return container == null || container.Storage != _belt ||
                       cell != null && cell.Thing != null && index != 3
                       && (cell.Thing.Kind == ThingClass.Tools ||
                           cell.Thing.Kind == ThingClass.Weapon ||
                           cell.Thing.Kind == ThingClass.LongrangedWeapon);
            }

            if (cell == null||cell.Thing==null)
            {
                return false;
            }

            switch (cell.Thing.Kind)
            {
                case ThingClass.Hat:
                    return index == 0;
                case ThingClass.Cape:
                    return index == 1;
                case ThingClass.Pants:
                    return index == 2;
                case ThingClass.Boots:
                    return index == 3;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Drop rule. A null container, or a cell with no item, passes. The backpack and any other
        /// storage accept anything. Equipment slots 0 to 3 accept only Hat, Cape, Pants and Boots,
        /// in that order. The belt accepts tools, weapons and long-ranged weapons at any index.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer container)
        {
            if (container!=null)
            {
                if (cell == null || cell.Thing == null)
                {
                    return true;
                }
                if (container.Storage == _equipment)
                {
                    switch (index)
                    {
                        case 0:
                            return ThingClass.Hat == cell.Thing.Kind;
                        case 1:
                            return ThingClass.Cape == cell.Thing.Kind;
                        case 2:
                            return ThingClass.Pants == cell.Thing.Kind;
                        case 3:
                            return ThingClass.Boots == cell.Thing.Kind;
                        default:
                            return false;
                    }
                }

                if (container.Storage == _backpack)
                {
                    return true;
                }

                if (container.Storage == _belt)
                {
                    return cell.Thing.Kind==ThingClass.Tools || cell.Thing.Kind==ThingClass.Weapon || cell.Thing.Kind==ThingClass.LongrangedWeapon;
                }
            } 
            return true;
        }
        
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Besides attaching the view, this hands the view's touch source to the 3D player
            // manager.
            _player3DManager.Listen(_view.GetTouch());
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            if (_isListen)
            {
                return;
            }
            
            _selectionManager.Listen(Refresh);
            _selectionManager.Register(new IStorage[]{_equipment,_belt});
            _selectionManager.PutFilter(PutFilter);
            _selectionManager.Filter(Filter);
            _putInPlayer.Listen(PutInPlayer);
            // ChangeName is passed for two separate callbacks, so both of the view's rename
            // controls open the same popup.
            _view.Listen(OnInventory, OnInventoryDrag, OnBeltClick, OnBeltDrag, OnBackpack,ChangeName,ChangeName,_dragItem);
            
            // Draws once right away; later redraws arrive through the Refresh callback registered
            // above.
            Refresh();
            _isListen = true;
        }

        public void Unlisten()
        {
            if (!_isListen)
            {
                return;
            }
            
            _selectionManager.Unlisten(Refresh);
            _selectionManager.Unregister(new IStorage[]{_equipment,_belt});
            _selectionManager.Unfilter(Filter);
            _selectionManager.PutUnfilter(PutFilter);
            _putInPlayer.Unlisten(PutInPlayer);
            _view.Unlisten();
            
            _isListen = false;
        }

        private void OnBackpack()
        {
            _transitions.BackpackInfoPanel.Fire();
        }

        /// <summary>
        /// The storage argument is ignored, so a click on this column always goes to the equipment
        /// storage.
        /// </summary>
        private void OnInventory(int index, IStorage storage)
        {
            _selectionManager.OnClick(index, _equipment);
        }
        
        private void OnInventoryDrag(int index, IStorage storage)
        {
            _selectionManager.OnDrag(index, _equipment);
        }
        
        /// <summary>
        /// Like OnInventory, this routes to the belt storage no matter which storage the view
        /// passes.
        /// </summary>
        private void OnBeltClick(int index, IStorage storage)
        {
            _selectionManager.OnClick(index, _belt);
        }

        private void ChangeName()
        {
            _transitions.ChangeName.Fire();
        }

        /// <summary>
        /// Dropping onto the belt's last cell is treated as a request to auto-place the selected
        /// item; any other index is an ordinary drag. If either step fails, nothing more happens.
        /// Otherwise the item in the cell at index is passed to the HUD belt manager when it is a
        /// Build item, and null is passed for any other kind.
        /// </summary>
        private void OnBeltDrag(int index, IStorage storage)
        {
            if (index == storage.Length-1)
            {
                if(!DistributionItemsInRightPlaces())
                {
                    return;
                }
            }
            else
            {
                if (!_selectionManager.OnDrag(index, storage))
                {
                    return;
                }
            }
           
            
            Item item = storage.Cells[index].Thing;
            if (item == null)
            {
                return;
            }
            _beltManager.OnBelt(item.Kind==ThingClass.Build? storage.Cells[index].Thing:null);
        }

        /// <summary>
        /// Handler for the put-in-player signal registered in Listen; the success flag of the
        /// auto-placement is dropped.
        /// </summary>
        public void PutInPlayer()
        {
            //сразу обрабаываем как элемент был положен в ячейку
            DistributionItemsInRightPlaces();
        }

        private bool DistributionItemsInRightPlaces()
        {
            Debug.Log("распределяем вещь");
            // The || short-circuits, so clothing is tried only when the belt placement fails: a
            // Hat fails TryPutTools and then goes to equipment slot 0.
            return TryPutTools()||TryPutCloth();
        }

        private void PutTools()
        {
            TryPutTools();
        }

        /// <summary>
        /// Returns false when nothing is selected, when the selected cell is empty, or when the
        /// item is not a tool or weapon.
        /// </summary>
        private bool TryPutTools()
        {
            if (_selectionManager.Selected==null)
            {
                return false;
            }

            Item item = _selectionManager.Selected.Thing;
            if (item == null)
            {
                return false;
            }

            if (item.Kind == ThingClass.Tools ||
                item.Kind == ThingClass.Weapon ||
                item.Kind == ThingClass.LongrangedWeapon)
            {
                // The target is cell 0 unless cell 0 is taken and cell 1 is free. With an axe in
                // cell 0 and cell 1 empty, the target becomes 1. With both cells taken, it still
                // aims at cell 0.
                int index = 0;
                if (_belt.Cells[0].Thing != null && _belt.Cells[1].Thing == null)
                {
                    index = 1;
                }

                _selectionManager.Refresh();
                return _selectionManager.OnDrag(index, _belt);
            }

            return false;
        }
        
        /// <summary>
        /// Runs on every selection change: it writes the player name and current and maximum
        /// health, refreshes the view, then restores placeholders for empty slots.
        /// </summary>
        private void Refresh()
        {
            if (_view == null)
            {
                Debug.LogErrorFormat("[{0}] Refresh| _view == null", GetType());
                return;
            }
            
            _view.Set(_player.Name, _status.Health.Value, _status.Health.Maximum);
            _view.Refresh();
            RefreshEquipment();
            RefreshBelt();
        }

        /// <summary>
        /// Only empty cells get a placeholder sprite, and occupied cells are left untouched. Cell 2
        /// is not handled here.
        /// </summary>
        private void RefreshBelt()
        {
            if (_belt.Cells[0].Thing == null)
            {
                _view.SetSpriteLeftColumn(0, "left_back_01"); 
            }

            if (_belt.Cells[1].Thing == null)
            {
                _view.SetSpriteLeftColumn(1, "left_back_02");
            }

            if (_belt.Cells[3].Thing == null)
            {
                _view.SetSpriteLeftColumn(3, "left_back_03");
            }
        }

        /// <summary>
        /// Same pattern for the four clothing slots; the order hat, shirt, pants, shoes matches the
        /// slot indices used by Filter and PutFilter.
        /// </summary>
        private void RefreshEquipment()
        {
            if (_equipment.Cells[0].Thing == null)
            {
                _view.SetSpriteRightColumn(0, "hat_background"); 
            }

            if (_equipment.Cells[1].Thing == null)
            {
                _view.SetSpriteRightColumn(1, "shirt_background");
            }

            if (_equipment.Cells[2].Thing == null)
            {
                _view.SetSpriteRightColumn(2, "pants_background");
            }

            if (_equipment.Cells[3].Thing == null)
            {
                _view.SetSpriteRightColumn(3, "shoes_background");
            }
        }

        /// <summary>
        /// Right-column hints follow the equipment slot order; only the first two belt cells get a
        /// hint, both "Hand".
        /// </summary>
        private void CreateHints()
        {
            // клотинг          
            _view.SetHintOnRight(0, "Hat"); 
            _view.SetHintOnRight(1, "Shirt"); 
            _view.SetHintOnRight(2, "Pants"); 
            _view.SetHintOnRight(3, "Shoes");

            //инструменты
            _view.SetHintOnLeft(0, "Hand"); 
            _view.SetHintOnLeft(1, "Hand"); 
        }
        
        private void PutCloth()
        {
            TryPutCloth();
        }

        /// <summary>
        /// Maps the selected item's kind to its equipment slot (Hat 0, Cape 1, Pants 2, Boots 3)
        /// and drags it there. Any other kind, or no selection, returns false before the selection
        /// manager is called.
        /// </summary>
        private bool TryPutCloth()
        {
            Cell cell = _selectionManager.Selected;
            if (cell==null || cell.Thing==null)
            {
                return false;
            }
            
            int index;
            switch (cell.Thing.Kind)
            {
                case ThingClass.Hat:
                    index = 0;
                    break;
                case ThingClass.Cape:
                    index = 1;
                    break;
                case ThingClass.Pants:
                    index = 2;
                    break;
                case ThingClass.Boots:
                    index = 3;
                    break;
                default:
                    return false;
            }
            
            _selectionManager.Refresh();
            return _selectionManager.OnDrag(index, _equipment);
        }
    }
}
