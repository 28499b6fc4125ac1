/*
 * Controls the extendable backpack. It binds the injected backpack storage to its panel, routes
 * cell clicks and drags to the selection manager, blinks items that answer a low hunger or thirst
 * status, and sells extra cells. Upgrade prices come from ExtendableBackpackSettings under the
 * "Backpack" key. A cost of zero or more is paid in currency, and a negative cost offers the video
 * button instead. A successful purchase resizes the backpack through the containers factory and
 * rebinds the panel. Listen and Unlisten pair the per-session subscriptions and are guarded so
 * repeated calls do nothing. The InventoryNext and UnloadLevel subscriptions made in the
 * constructor last until the level unloads.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Gui.Controllers;
using Advertising.Enums;
using Containers;
using Containers.Controllers;
using Dublons.Signals;
using DefaultNamespace;
using LoadLevelManager.Signals;
using Survival.Controllers;
using Survival.Drag;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Windows;
using DG.Tweening;
using Acme.Gui.Signals;
using Quests;
using Things.Models;
using Things.Enums;
using UnityEngine;
using Survival.Drag;
using UnityEngine;
using UnityEngine;
using UnityEngine.UI;
using Survival.UIController;
using Zenject;

namespace Survival.Widgets
{
    public class DragInventoryManagerExtendable : IBackpack, IPanel
    {
        private readonly UIInventoryPanelExtendable _view;
        private readonly IStorage _inventory;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly LowStatusSignal _lowStatus;
        private readonly Consume _onConsume;
        private readonly ExtendableBackpackSettings _settings;
        private readonly ContainersFactory _containersFactory;
        private readonly Transitions _transitions;
        private readonly InventoryNext _inventoryNext;
        private readonly UnloadLevel _unloadLevel;
        private readonly DublonSignals _dublonSignals;
        private readonly TutorialManager _tutorialManager;
        private readonly AdvertiseShow _advertiseShow;

        /// <summary>
        /// Holds the last low-status uid passed to Blink; an empty value means no blink is active.
        /// </summary>
        private string _statusUid;
        /// <summary>
        /// Size and price of the next upgrade, recalculated by RefreshNext; _nextSize is also
        /// seeded in the constructor so that Next works before Listen.
        /// </summary>
        private int _nextSize;
        private int _nextCost;

        /// <summary>
        /// Guards Listen and Unlisten against subscribing or unsubscribing twice.
        /// </summary>
        private bool _isListen = false;

        public DragInventoryManagerExtendable(UIInventoryPanelExtendable view,
            [Inject(Id = "backpack")] IStorage inventory, SelectionManager selection, 
            UIDragItem dragItem, LowStatusSignal lowStatus, Consume onConsume, 
            ContainersFactory containersFactory, Transitions transitions, InventoryNext inventoryNext,
            UnloadLevel unloadLevel, DublonSignals dublonSignals, TutorialManager tutorialManager, 
            AdvertiseShow advertiseShow, ExtendableBackpackSettings setting)
        {
            _view = view;
            _inventory = inventory;
            _selection = selection;
            _dragItem = dragItem;
            _lowStatus = lowStatus;
            _onConsume = onConsume;
            _settings = setting;
            _containersFactory = containersFactory;
            _transitions = transitions;
            _inventoryNext = inventoryNext;
            _unloadLevel = unloadLevel;
            _dublonSignals = dublonSignals;
            _tutorialManager = tutorialManager;
            _advertiseShow = advertiseShow;
            // NextSize returns 0 when the backpack is already at its maximum size.
            _nextSize = _settings.NextSize("Backpack", _inventory.Cells.Length);

            _view.SetInventory(_inventory);
            _statusUid = string.Empty;
            
            // InventoryNext calls Next directly; unlike the buy paths, this does not recalculate
            // the next price or rebuild the panel's components.
            _inventoryNext.Listen(Next);
            _unloadLevel.Listen(OnUnloadLevel);
       
       Debug.Log("Survival.Widgets---DragInventoryManagerExtendable=========>  " + _view.name);
        }

        public string Uid 
        { 
            get { return "DragInventoryExtendable"; }
        }

        public IStorage Inventory
        {
            get { return _inventory; }
        }

        public void Attach(Transform parent)
        {
            Debug.Log("Survival.Widgets---DragInventoryManagerExtendable=========>  " + _view.name);
            _view.Attach(parent);
        }

        void OnUnloadLevel()
        {
            // Drops the two subscriptions made in the constructor.
            _inventoryNext.Unlisten(Next);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        public void ResetBlink()
        {
            // Nothing blinks while the status uid is empty, so the clearing pass is skipped.
            if (_statusUid == string.Empty) 
                return;
            
            for (var i = 0; i < _inventory.Cells.Length; i++)
                _view.SetBlink(false, i);

            _statusUid = string.Empty;
        }

        /// <summary>
        /// Marks each filled cell available only if its item appears in things, compared with ==,
        /// so a cell whose item is absent becomes unavailable. Empty cells keep their previous
        /// flag.
        /// </summary>
        public void SetAvailableItems(Item[] things)
        {
            for (var i = 0; i < _inventory.Cells.Length; i++)
            {
                if (_inventory.Cells[i].Thing != null)
                {
                    var available = false;
                    for (var tempIndex = 0; tempIndex < things.Length; tempIndex++)
                    {
                        if (_inventory.Cells[i].Thing == things[tempIndex])
                        {
                            available = true;
                            break;
                        }
                    }
                    _inventory.Cells[i].SetAvailable(available);
                }
            }
            
            Refresh();
        }
        
        /// <summary>
        /// Marks every cell available, empty cells included.
        /// </summary>
        public void ResetAvailable()
        {
            for (var i = 0; i < _inventory.Cells.Length; i++)
                _inventory.Cells[i].SetAvailable(true);
        }

        /// <summary>
        /// Stores the status even when it matches neither case, in which case no cell changes. Food
        /// counts only with a positive Hunger consume value and water only with a positive Thirst
        /// value; every other cell is switched off so an earlier blink does not linger.
        /// </summary>
        private void Blink(bool cond, string statusUid)
        {
            if (statusUid == string.Empty) 
                return;
            
            _statusUid = statusUid;

            if (_statusUid == "Hunger")
            {
                for (var i = 0; i < _inventory.Cells.Length; i++)
                {
                    if (_inventory.Cells[i].Thing != null
                        && (_inventory.Cells[i].Thing.Kind == ThingClass.Food && _inventory.Cells[i].Thing.OnConsume.Hunger > 0))
                        _view.SetBlink(true, i);
                    else
                        _view.SetBlink(false, i);
                }
            }
            
            if (_statusUid == "Thirst")
            {
                for (var i = 0; i < _inventory.Cells.Length; i++)
                {
                    if (_inventory.Cells[i].Thing != null
                        && (_inventory.Cells[i].Thing.Kind == ThingClass.Water && _inventory.Cells[i].Thing.OnConsume.Thirst > 0))
                        _view.SetBlink(true, i);
                    else
                        _view.SetBlink(false, i);
                }
            }
        }

        public void Detach()
        {
            _view.Detach();
        }
        
        public void Listen()
        {
            if (_isListen)
                return;
            
            // Registers the backpack with the selection manager and redraws the panel whenever the
            // selection reports a change.
            _selection.Register(_inventory);
            _selection.Listen(Refresh);

            _view.Listen(OnInventoryClick, OnInventoryDrag, OnBuy, OnBuyVideo, _dragItem);
            _lowStatus.Listen(Blink);
            _onConsume.Listen(OnConsume);
            
            // RefreshNext goes first because its view refresh creates the per-cell components that
            // Refresh then renames; the selection is then cleared so the panel opens with nothing
            // selected.
            RefreshNext();
            Refresh();
            _selection.Deselect();
            _isListen = true;
        }

        public void Unlisten()
        {
            if (!_isListen)
                return;
            
            _selection.Unlisten(Refresh);
            _selection.Unregister(_inventory);

            _view.Unlisten();
            _lowStatus.Unlisten(Blink);
            _onConsume.Unlisten(OnConsume);
            _isListen = false;
        }

        void RefreshNext()
        {
            // Unity's object equality reports a destroyed view as null, so this also stops work on
            // a panel that has been destroyed.
            if(_view==null)
                return;
            // At or past the largest level no upgrade exists, so both buttons hide and the method
            // returns before Next can throw. In that case the panel keeps its earlier per-cell
            // components.
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.SetButtonVisible(false, false, 80);
                return;
            }
            else
            {
                _settings.Next("Backpack", _inventory.Cells.Length, out _nextSize, out _nextCost);
            }

            // A negative cost selects the video button: a level cost of -3 shows only the video
            // option, and the popup prices the currency route at 3 through Mathf.Abs.
            if (_nextCost < 0)
            {
                _view.SetButtonVisible(false, true, 80);
            }
            else
            {
                _view.SetButtonVisible(true, false, 80);
            }

            // Rebinds the storage, sets the cost label and builds the per-cell components for the
            // current cell count.
            _view.Refresh(_nextCost, _inventory);
        }
        
        void OnBuy()
        {
            Debug.Log("Survival.Widgets---DragInventoryManagerExtendable.OnBuy=========>  " + _view.name);
            
            // On the tutorial island the cost is subtracted directly, and success runs
            // NextWithRefresh with no failure handler. Elsewhere a delayed subtraction is used,
            // which hands OnEnoughDublons and Next to the currency signals.
            if (_tutorialManager.IsTutorialIIsland()) {
              _dublonSignals.DublonSubtract.Fire(Mathf.Abs(_nextCost), NextWithRefresh, null, "backpack_extension");
              return ;
            }

           _dublonSignals.DublonDelayedSubtract.Fire(Mathf.Abs(_nextCost), OnEnoughDublons, Next, "backpack_extension");
        }
        
        public void OnBuyVideoImmediately()
        {
            Debug.Log("Survival.Widgets---DragInventoryManagerExtendable.OnBuyVideoImmediately=========>  " + _view.name);
            // Skips the confirmation popup and goes straight to the video.
            OnYes();
        }
        
        public void OnBuyVideo()
        {
            Debug.Log("Survival.Widgets---DragInventoryManagerExtendable.OnBuyVideo=========>  " + _view.name);

            // Offers both payment routes for the next upgrade. The currency route closes the popup
            // through Back on both success and failure.
            var data = new VideoOrDublonsPopupManager.Data {
              OnDublons = delegate()
              {
                _dublonSignals.DublonSubtract.Fire(Mathf.Abs(_nextCost), delegate()
                {
                  NextWithRefresh();
                  _transitions.Back.Fire();
                }, delegate
                {
                  _transitions.Back.Fire();
                }, "backpack_extension");
              },
              OnVideo = delegate()
              {
                // The video route closes the popup right after starting the video; the resize only
                // happens later, in OnVideoSucces.
                OnYes();
                _transitions.Back.Fire();
              },
              DublonsCost = Mathf.Abs(_nextCost),
              Uid = "NotEnoughSpace"
            };
            _transitions.VideoOrDublons.Fire(data);
        }
        
        void OnVideo()
        {            
            Debug.Log("Survival.Widgets---DragInventoryManagerExtendable.OnVideo=========>  " + _view.name);
            // Shows a confirmation popup whose yes answer starts the same video as OnYes.
            var data = new YesNoPopupManager.Data {
                OnYes = OnYes,
                Uid = "CellVideo",
                YesAfter = false
            };
            _transitions.YesNoPopup.Fire(data);
        }

        void OnYes()
        {
            // Plays a video under the backpack_extension key and reports its outcome to
            // OnVideoSucces.
            _advertiseShow.ShowVideo("backpack_extension", OnVideoSucces, null);
        }
        
        void OnVideoSucces(Result result)
        {
            // Only a result whose integer value is 0 grants the upgrade; any other result leaves
            // the backpack unchanged.
            if ((int)result == 0)
            {
                NextWithRefresh();
            }
        }

        void OnEnoughDublons(Action onNext)
        {
            // Opens the not-enough-space popup with the continuation it receives.
            _transitions.NotEnoughSpace.Fire(onNext);
        }

        void Next()
        {
            // Resizes to the _nextSize stored by the last RefreshNext or by the constructor: at 10
            // cells with a next level of 15, the backpack grows to 15.
            _containersFactory.ResizeBackpack(_nextSize);
            
            if (_view == null)
                return;
            
            // Rebinds the panel so its display picks up the resized storage.
            _view.SetInventory(_inventory);
        }

        private void NextWithRefresh()
        {
            // The order matters: resize first, then compute the following level and rebuild
            // components, then rename the components and redraw.
            Next();
            RefreshNext();
            Refresh();
        }

        private void OnConsume(Item item)
        {
            // Consuming any item clears the current blink.
            ResetBlink();
        }
        
        private void OnInventoryClick(int index, IStorage storage)
        {
            Debug.Log("Survival.Widgets---DragInventoryManagerExtendable.OnInventoryClick=========>  " + _view.name);
            _selection.OnClick(index, storage);
        }
        
        private void OnInventoryDrag(int index, IStorage storage)
        {
            Debug.Log("Survival.Widgets---DragInventoryManagerExtendable.OnInventoryDrag=========>  " + _view.name);
            _selection.OnDrag(index, storage);
            // Reapplies the blink after a drag so the highlight follows items to their new cells.
            if (_statusUid != string.Empty)
                Blink(true, _statusUid);
        }
        
        public void Refresh()
        {
            _view.Refresh();
        }
        
        /// <summary>
        /// Bundles the popups this manager opens, each created from the windows controller,
        /// together with the back signal used to close them.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpace;
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;
            public readonly OpenSignal<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data> VideoOrDublons;
            public readonly OnBack Back;
            public Transitions(WindowsController window, OnBack back)
            {
                NotEnoughSpace = window.Window<NotEnoughSpacePopupManager, Action[]>();
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
                VideoOrDublons = window.Window<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data>();
                Back = back;
            }
        }
    }
}
