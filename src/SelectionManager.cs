/*
 * Tracks one selected cell across a set of registered storages and performs item actions on it:
 * move or combine on drag, consume, split, and remove. Each storage is wrapped in a CellContainer
 * made by the factory and looked up by the storage Uid. Selection filters decide which cells may
 * be picked or targeted, and put filters decide where items may be placed. Redraw callbacks
 * registered through Listen run after changes. The crafted-item signal triggers Refresh. A belt
 * put temporarily registers both storages and replays the move through OnDrag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Dublons.Signals;
using Repair;
using Survival.Signals;
using Survival.Windows;
using Things.Models;

namespace Survival.Controllers
{
    public class SelectionManager
    {
        /// <summary>
        /// Sorted highest priority first in the constructor.
        /// </summary>
        private readonly List<IActivityOld> _activities;
        private readonly List<CellContainer> _containers = new List<CellContainer>();
        private readonly List<Action> _listeners = new List<Action>();
        private readonly ContainersFactory _factory;
        private readonly Consumator _consumator;
        private readonly Add _add;
        private readonly RepairPanelView _view;
        /// <summary>
        /// A cell passes the selection filters when the list is empty or any single filter returns
        /// true.
        /// </summary>
        private readonly List<Func<Cell, int, CellContainer, bool>> _filters = new List<Func<Cell, int, CellContainer, bool>>();
        /// <summary>
        /// Put filters use the same any-of rule. They check empty target cells in a split, and the
        /// target cell that a drag moves back into the source container.
        /// </summary>
        private readonly List<Func<Cell, int, CellContainer, bool>> _putFilter = new List<Func<Cell, int, CellContainer, bool>>();

        public SelectionManager(List<IActivityOld> activities, ItemCrafted onItemCrafted, Consumator consumator,
            ContainersFactory factory, Add add, PutInBelt putInBelt, RepairPanelView view)
        {
            _activities = activities;
            _factory = factory;
            _consumator = consumator;
            _add = add;
            _view = view;

            onItemCrafted.Listen(Refresh);
            putInBelt.Listen(OnPut);

            // The negated comparison sorts in descending order. For example, priorities 1, 5, 3
            // become 5, 3, 1.
            _activities.Sort((a, b) => -a.Priority.CompareTo(b.Priority));
        }

        private Cell GetSelected()
        {
            // The lazy Select sets SelectedContainer for every container it visits and stops at
            // the first one that reports a selected cell. When none does, SelectedContainer is
            // left pointing at the last container.
            return _containers.Select(container =>
            {
                SelectedContainer = container;
                var cell = container.Selected();
                return cell;
            }).FirstOrDefault(c => c != null);
        }

        public Cell Selected { get; private set; }

        public CellContainer SelectedContainer { get; private set; }

        private Cell GetEmpty(Cell selected)
        {
            // The result is overwritten on each match, so the last empty cell that passes the
            // filter across all containers wins.
            Cell result = null;
            foreach (var container in _containers)
            {
                var cells = container.Storage.Cells;
                for (int i = 0; i < cells.Length; i++)
                {
                    if (cells[i].IsEmpty() == false)
                    {
                        continue;
                    }
                    if (PutFilter(selected, i, container))
                    {
                        result = cells[i];
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Starts at -1 and increments before the check, so the first cell yields 0. Returns -1
        /// when there is no container or no flagged cell.
        /// </summary>
        private int GetSelectedIndex()
        {
            var index = -1;
            if (SelectedContainer != null)
            {
                var cells = SelectedContainer.Storage.Cells;
                foreach (var cell in cells)
                {
                    index++;
                    if (cell.Selected)
                    {
                        return index;
                    }
                }
            }

            return -1;
        }

        public void Register(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                // Registering the same storage twice adds a second container; Get returns the
                // first one whose Uid matches.
                _containers.Add(_factory.Cell(storage));
            }
        }

        public void Filter(Func<Cell, int, CellContainer, bool> filter)
        {
            _filters.Add(filter);
        }

        public void Unfilter(Func<Cell, int, CellContainer, bool> filter)
        {
            _filters.Remove(filter);
        }

        public void PutFilter(Func<Cell, int, CellContainer, bool> filter)
        {
            _putFilter.Add(filter);
        }

        public void PutUnfilter(Func<Cell, int, CellContainer, bool> filter)
        {
            _putFilter.Remove(filter);
        }

        public void Unregister(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                // Removes only the first container matching each storage, after clearing its
                // selection.
                var container = Get(storage);
                if (container != null)
                {
                    container.Deselect();
                    _containers.Remove(container);
                }
            }
        }

        public void Listen(params Action[] refresh)
        {
            // Listeners run in the order they were added; Unlisten removes one occurrence for each
            // delegate passed.
            _listeners.AddRange(refresh);
        }

        public void Unlisten(params Action[] refresh)
        {
            foreach (var r in refresh)
            {
                _listeners.Remove(r);
            }
        }

        private CellContainer Get(IStorage storage)
        {
            return _containers.Find(x => x.Storage.Uid == storage.Uid);
        }

        public void OnClick(int index, IStorage storage)
        {
            var container = Get(storage);
            if (container == null)
            {
                return;
            }

            // A click on a cell that fails the filters only clears an existing selection. With
            // nothing selected, the filter result is ignored.
            if (!Filter(Selected, index, container) && Selected != null)
            {
                Deselect();
                return;
            }

            // Deselect also refreshes every container, so the following GetSelected normally finds
            // nothing and the clicked cell becomes the selection.
            if(Selected != null)
            {
                Deselect();
            }

            var selected = GetSelected();
            if (selected == null || selected.Thing == null)
            {
                container.Select(index);
                // GetSelected reassigns SelectedContainer while it scans, so it is set back to the
                // clicked container afterwards.
                Selected = GetSelected();
                SelectedContainer = container;
            }

            Redraw();
        }

        private void OnPut(int from, IStorage fromStorage, int to, IStorage toStorage)
        {
            // Both storages are wrapped only for this move and unregistered once OnDrag has run.
            Register(fromStorage, toStorage);
            var fromContainer = Get(fromStorage);
            fromContainer.Select(from);
            Selected = GetSelected();
            SelectedContainer = fromContainer;
            if (Selected == null)
            {
                return;
            }

            // Refresh clears the cell flags but keeps Selected and SelectedContainer, which OnDrag
            // relies on.
            Refresh();
            OnDrag(to, toStorage);
            Unregister(fromStorage, toStorage);
        }
        
        public bool OnDrag(int index, IStorage storage)
        {
            var container = Get(storage);
            if (container == null)
            {
                return false;
            }

            // Unlike OnClick, a failed filter here clears the selection even when nothing is
            // selected.
            if (!Filter(Selected, index, container))
            {
                Deselect();
                return false;
            }
            
            container.Deselect();
            // The target's current content ends up in the source container, so it is checked with
            // the put filters against SelectedContainer.
            var oldCell = storage.Cells[index];
            if (Selected != null)
            {
                if (!PutFilter(oldCell, index, SelectedContainer))
                {
                    Deselect();
                    return false;
                }
                
                // Items whose Uid is "Dublon" are not swapped. The selected quantity is removed
                // from the source, and the Add signal reports that quantity with the storage Uid.
                // For example, a stack of 40 fires Add with 40.
                if (Selected.Thing != null && Selected.Thing.Uid.Uid == "Dublon")
                {
                    var type = Selected.Thing.Uid;
                    var quantity = Selected.Quantity;
                    var allCells = SelectedContainer.Storage.Cells;
                    // Found by scanning for the flagged cell. If no cell is flagged, the index
                    // ends equal to the cell count.
                    var selectedIndex = 0;

                    foreach (var cell in allCells)
                    {
                        if (cell.Selected)
                            break;
                    
                        selectedIndex++;
                    }

                    if (SelectedContainer.Remove(selectedIndex, type, quantity))
                    {
                        _add.Fire(quantity, SelectedContainer.Storage.Uid);
                    }
                }
                else
                {
                    container.SwapOrCombine(index, Selected, SelectedContainer);
                }
                if (SelectedContainer != null)
                {
                    // Only the source storage's change signal is fired here.
                    SelectedContainer.Storage.Fire();
                }

                // Deselect already redraws through Refresh, so listeners run twice after a
                // successful drop.
                Deselect();
            }

            Redraw();
            return true;
        }

        public void OnConsume()
        {
            // GetSelected also sets SelectedContainer, whose storage signal is fired after
            // consuming.
            var selected = GetSelected();
            if (selected != null)
            {
                _consumator.Consume(selected);
                SelectedContainer.Storage.Fire();
            }

            Refresh();
        }

        public void OnSplit()
        {
            var selected = GetSelected();
            // Only stacks above one are split. Half, rounded down, moves to an empty cell: 7
            // becomes 4 kept and 3 moved. Nothing changes if no empty cell passes the put filters.
            if (selected != null && selected.Quantity > 1)
            {
                var index = GetSelectedIndex();
                if (!Filter(Selected, index, SelectedContainer))
                {
                    Deselect();
                    return;
                }

                var quantity = selected.Quantity / 2;
                var empty = GetEmpty(selected);
                if (empty != null)
                {
                    selected.Remove(quantity);
                    empty.Put(selected.Thing, quantity);
                }
            }

            Refresh();
        }

        public void OnRemove()
        {
            // Removal is blocked while the repair panel is active in the hierarchy.
            if (_view.gameObject.activeInHierarchy)
            {
                return;
            }
            var selected = GetSelected();
            // Only destructible things are removed; the cell is reset and its storage signal
            // fires.
            if (selected != null && selected.Thing != null && selected.Thing.IsDesctructable)
            {
                selected.Reset();
                SelectedContainer.Storage.Fire();
            }

            Refresh();
        }

        public bool IsSelectedDesctructable()
        {
            // Same test as OnRemove, without the repair panel check.
            var selected = GetSelected();
            return selected != null && selected.Thing != null && selected.Thing.IsDesctructable;
        }

        public void Deselect()
        {
            // Selected is cleared even when there is no container to deselect. Refresh then clears
            // every container and redraws.
            Selected = null;
            if (SelectedContainer != null)
            {
                SelectedContainer.Deselect();
                SelectedContainer = null;
            }

            Refresh();
        }

        private void Redraw()
        {
            foreach (var listener in _listeners)
            {
                listener();
            }
        }

        public void Refresh()
        {
            // Clears the cell flags in every container without touching Selected or
            // SelectedContainer.
            foreach (var container in _containers)
            {
                container.Deselect();
            }

            Redraw();
        }

        private bool PutFilter(Cell cell, int index, CellContainer container)
        {
            // An empty list lets everything through; otherwise one passing filter is enough.
            return _putFilter.Count == 0 || _putFilter.Any(filter => filter(cell, index, container));
        }

        private bool Filter(Cell cell, int index, CellContainer container)
        {
            return _filters.Count == 0 || _filters.Any(filter => filter(cell, index, container));
        }
    }
}
