/*
 * Base for station panels that lay out drag-and-drop item cells in named containers and bind them
 * to storages. Awake registers the containers by key. ContainerListen then creates or reuses one
 * cell per storage cell and adds an interactable and a description component to each.
 * OpenCraftWindow and Refresh later fill those cells from a recipe or from a storage. A storage is
 * matched to its container by the part of its Uid before the first dot. The panel also shows a
 * header, a time label, a collect button and a speed-up button that a no-internet notice can
 * replace.
 */
using Acme.Helpers;
using DG.Tweening;
using System;
using System.Collections.Generic;
using Containers;
using Containers.Models;
using InteractableDescription.Views;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Acme.Gui.Abstractions;

namespace Survival.Views.Panels
{
    public abstract class UIStationAbstractPanel : AbstractPanel
    {
        [SerializeField] protected UIDragItemCell _cellInputPrefab;
        [SerializeField] protected UIDragContainerDisplay _gridInput;

        [Header("----- Other Setting ------")]
        [SerializeField] private Text _headerLabel;
        [SerializeField] protected Text _timeLable;
        [SerializeField] protected UISimpleInteractableButton _advertise;

        [Inject] DiContainer _di;
        [Inject] protected UpdateInterfaceTree bgg;
        
        [Header("Video Boost Button")]
        [SerializeField] private GameObject _noInternet; 
        [SerializeField] private UISimpleButton _speedUp;
        
        /// <summary>
        /// Maps each cell widget to the description component that ContainerListen added to it.
        /// OpenCraftWindow looks cells up here, so ContainerListen must already have run for those
        /// cells.
        /// </summary>
        protected Dictionary<UIDragItemCell, ItemObjectFindDescription> _descriptions = new Dictionary<UIDragItemCell, ItemObjectFindDescription>();
        /// <summary>
        /// Containers keyed by storage Uid prefix, such as Input, and filled once in Awake through
        /// ContainerRegister.
        /// </summary>
        protected Dictionary<string, Container> _containers = new Dictionary<string, Container>();

        /// <summary>
        /// Set by Listen and handed to every cell in ContainerListen, so Listen has to run first
        /// for the cells to receive it.
        /// </summary>
        private UIDragItem _dragItem;

        /// <summary>
        /// Holds one container's prefab, grid and cells; Cells and Interactable are parallel
        /// arrays, so index i of both belongs to the same slot.
        /// </summary>
        protected class Container
        {
            public UIDragItemCell CellPrefab;
            public UIDragItemCell[] Cells;
            public IInteractableComponent[] Interactable;
            public UIDragContainerDisplay CellsGrid;

            // ReSharper disable once UnusedMember.Local
            private Container()
            {
            }
        
            public Container(UIDragItemCell cellPrefab, UIDragContainerDisplay cellsGrid)
            {
                CellPrefab = cellPrefab;
                CellsGrid = cellsGrid;
            }
        }
        
        protected UIStationAbstractPanel()
        {
        }

        // ReSharper disable once UnusedMember.Local
        private void Awake()
        {
            // Containers are registered here, before any Listen or Refresh call looks one up.
            // Registering the same key twice makes Dictionary.Add throw.
            ContainerRegister();
        }

        /// <summary>
        /// Subclasses call this base version first and then add further keys such as Output.
        /// </summary>
        public virtual void ContainerRegister()
        {
            _containers.Add("Input", new Container(_cellInputPrefab, _gridInput));
        }
        
        /// <summary>
        /// The header is shown upper-cased. onCollect is bound to the _advertise button and
        /// onSpeedUp to the video boost button.
        /// </summary>
        protected void Listen(string headerLabel, Action onCollect, UIDragItem dragItem, Action onSpeedUp)
        {
            _speedUp.Listen(onSpeedUp);
            _dragItem = dragItem;
            _headerLabel.text = headerLabel.ToUpper();
            _advertise.Listen(onCollect);
        }

        /// <summary>
        /// Only swaps the collect button's sprite; its listener stays bound in both cases.
        /// </summary>
        public void SetActiveCollect(bool active) {
            if(active) {
                _advertise.SetSpriteActive();
            } else {
                _advertise.SetSpriteDeactive();
            }
        }

        /// <summary>
        /// Установить в окно крафта входящие ячейки
        /// </summary>
        /// <param name="reciept">Информация о рецепте крафта</param>
        public virtual void OpenCraftWindow(StationRecipe reciept)
        {
            // Shows one input cell per consumed ingredient and hides the rest. With four cells and
            // a recipe consuming two, cells 0 and 1 get the ingredient icon and amount and cells 2
            // and 3 are hidden; a null recipe hides all four. Cells, Interactable and
            // _descriptions must already be filled by ContainerListen.
            var container = GetConteiner("Input");

            int count = container.Cells.Length;

            for (var i = 0; i < count; i++)
            {
                var cell = container.Cells[i];
                var widget = container.Interactable[i];
                if (reciept != null && i < reciept.Consume.Length )
                {
                    _descriptions[container.Cells[i]].SetItem(reciept.Consume[i].Item);
                    Ingredient ingredient = reciept.Consume[i];
                    if (!cell.gameObject.activeSelf)
                    {
                        cell.gameObject.SetActive(true);
                    }
                    Debug.Log("[Station] Set background");
                    cell.SetBackground(ingredient.Item.Icon, ingredient.Amount.ToString());
                    // Replaces the key-plus-index uid given in ContainerListen with one built from
                    // the ingredient's Thing Uid.
                    widget.SetComponentUid("Input" + ingredient.Thing.Uid);
                }
                else
                {
                    cell.gameObject.SetActive(false);
                }
            }
            // Fired after the interactable uids change, as ContainerListen also does.
            bgg.Fire();
        }
        
        public override void Unlisten()
        {
            _speedUp.Unlisten();
            _advertise.Unlisten();
        }
        
        public virtual void ShowButtonSpeedUp(bool show, bool noInternet)
        {
            // No internet takes precedence: the notice is shown and the speed-up button hidden,
            // whatever show says.
            if (noInternet)
            {
                _noInternet.SetActive(true);
                _speedUp.gameObject.SetActive(false);
            }
            else
            {
                _noInternet.SetActive(false);
                _speedUp.gameObject.SetActive(show);
            }
        }

        protected static void Deactivate(UISimpleButton button, bool instantly)
        {
            // The listener is removed first in both branches, so the button stops reacting before
            // it shrinks to zero over 0.3 seconds and is deactivated on completion.
            button.Unlisten();
            if (instantly)
            {
                GameObjectHelpers.Deactivate(button);
                return;
            }

            button.transform.DOScale(Vector3.zero, 0.3f).OnComplete(() => GameObjectHelpers.Deactivate(button));
        }

        public virtual void Refresh(IStorage storage)
        {
            if ( storage == null )
            {
                return;
            }

            // The key is the Uid segment before the first dot, with empty segments skipped, so
            // Input.12 selects the Input container.
            string keyId = storage.Uid.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries)[0];
            var container = GetConteiner(keyId);
            if ( container == null || container.Cells == null )
            {
                return;
            }

            // Stops at the shorter array: a storage with five cells and a container with three
            // refreshes only the first three.
            for ( int i = 0; i < storage.Cells.Length && i < container.Cells.Length; i++ )
            {
                Refresh(storage.Cells[i], container.Cells[i]);
            }
        }

        private static void Refresh(Cell cell, UIDragItemCell widget)
        {
            // Unity's bool conversion also treats a destroyed widget as missing.
            if (!widget)
            {
                Debug.LogError("[UIStationAbstractPanel] can't refresh cause widget == null");
                return;
            }

            if (cell == null)
            {
                Debug.LogError("[UIStationAbstractPanel] can't refresh cause cell == null");
                return;
            }

            // An empty cell clears both the item and its background. A filled one shows the item,
            // its Thing's background icon and the cell's selection state.
            if (cell.Thing == null)
            {
                widget.Clear();
                widget.ClearBackground();
            }
            else
            {
                widget.Set(cell);
                widget.SetBackground(cell.Thing.BackgroundIcon);
                if (cell.Selected)
                {
                    widget.Select();
                }
                else
                {
                    widget.Deselect();
                }
            }
        }

        public virtual void Set(long time)
        {
            _timeLable.text = Format(time);
        }
        
        protected virtual string Format(long time)
        {
        
            // Turns seconds into m:ss, or bare seconds under a minute: 125 gives 2:05, 45 gives 45
            // and 7 gives 7, because zero padding only applies when minutes are shown.
            long min = time / 60;
            long sec = time % 60;
        
            var ss = sec >= 10 ? sec.ToString() : "0" + sec;
            return min == 0 ? sec.ToString() : min + ":" + ss;
        }
        
        public virtual void ContainerListen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, IStorage storage)
        {
            // Unlike Refresh, empty segments are kept here, so the key is whatever precedes the
            // first dot.
            string keyId = storage.Uid.Split('.')[0];
            var container = GetConteiner(keyId);
            if ( container == null )
            {
                Debug.LogErrorFormat("[{0} container == null in ContainerListen] ", GetType());
                return;
            }
            int count = storage.Cells.Length;
            // The cell array is reused when its length already matches the storage, which keeps
            // the existing widgets. Otherwise a fresh empty array is made and every widget is
            // instantiated again. Interactable is rebuilt on every call.
            if ( container.Cells == null || container.Cells.Length != count )
            {
                container.Cells = new UIDragItemCell[count];
            }

            container.Interactable = new IInteractableComponent[count];
            for (var i = 0; i < count; i++)
            {
                // Copy of i for use by the widget's callbacks.
                int index = i;
                UIDragItemCell widget = null;
                if (container.Cells[i] == null) 
                {
                    if (container.CellPrefab == null)
                    {
                        // Builds a path of object names for the error message, from the panel's
                        // parent chain down to the panel and stopping before the topmost object.
                        // Panel under Window under Canvas gives Window.Panel. with a trailing dot.
                        GameObject root = gameObject;
                        string way = string.Empty;
                        do
                        {
                            way = root.name + "." + way;
                            root = root.transform.parent.gameObject;
                        } while ( root.transform.parent != null );

                        Debug.LogErrorFormat("[{0}] on {1} UIDragItemCell prefab is null", GetType(), way);
                    }
                    else
                    {
                        widget = Instantiate(container.CellPrefab, container.CellsGrid.transform);
                        container.Cells[i] = widget;
                    }
                }
                else
                {
                    widget = container.Cells[i];
                }
                IInteractableComponent interactable;
                // Output cells get the output interactable; every other key, Input included, gets
                // the input one.
                if (keyId == "Output")
                {
                    interactable = widget.gameObject.AddComponent<InteractableComponentStationOutput>();
                }
                else
                {
                    interactable = widget.gameObject.AddComponent<InteractableComponentStationInput>();
                }
                ItemObjectFindDescription description = widget.gameObject.AddComponent<ItemObjectFindDescription>();
                _di.Inject(description);
                _di.Inject(interactable);
                // The uid is key plus index, such as Output2. OpenCraftWindow and
                // UpdateInteractable later overwrite the input uids.
                interactable.SetComponentUid(keyId + i);
                widget.Listen(index, onClick, onDrag, _dragItem, storage);
                _descriptions[container.Cells[i]] = description;
                container.Interactable[i] = interactable;
            }
            bgg.Fire();
        }
        
        public virtual void ContainerUnlisten(IStorage storage)
        {
            // Looks the container up the same way as Refresh and unbinds every cell in it.
            var index = storage.Uid.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
            var container = GetConteiner(index[0]);
            foreach (UIDragItemCell cell in container.Cells)
            {
                cell.Unlisten();
            }
        }
        
        /// <summary>
        /// Returns null for a key that ContainerRegister never added.
        /// </summary>
        protected Container GetConteiner(string uid)
        {
            if ( !_containers.ContainsKey(uid) )
            {
                return null;
            }

            return _containers[uid];
        }
    }
}
