/*
 * Adds, counts, selects and removes items in an injected storage, treating cells as stacks capped
 * by each item's stack size from the items database. Put, IsEnoughSpace and GetFitAmount walk the
 * cells in the same order. If the item is stackable, partial stacks of the same thing are topped
 * up first; then empty cells are filled. Methods that change cells call Storage.Fire so listeners
 * see the change, while IsEnoughSpace and GetFitAmount only simulate the walk.
 */
using System;
using System.Linq;
using Containers.Models;
using DG.Tweening;
using Installers;
using Save;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Containers.Controllers
{
    public class StackContainer : AbstractContainer
    {
        [Inject]
        public StackContainer(IStorage storage, Items database) : base(storage, database) { }

        public bool Put(ThingType value, int count = 1)
        {
            if (value.Is(Item.None) || count < 1) {
                return false;
            }

            Item item = _database.Get(value);

            if (item == null) {
                Debug.Log("[StackContainer] pick: " + value.Uid);
            }

            int stackSize = item.StackSize;

            if (item.Stackable) {
                // Worked example with stack size 20: a cell holding 15 and a count of 8 gives 5 to
                // that cell, leaving 3 for the next partial stack or an empty cell.
                foreach (Cell cell in Storage.Cells.Where(t => t.Quantity < stackSize && t.Contains(value))) {
                    if (cell.Quantity + count <= stackSize) {
                        cell.Add(count);
                        Storage.Fire();
                        return true;
                    }

                    int delta = stackSize - cell.Quantity;
                    cell.Add(delta);
                    count -= delta;
                }
            }

            // Empty cells take full stacks until the remainder fits. With stack size 20, a count
            // of 45 fills two cells with 20 and a third with 5.
            foreach (Cell cell in Storage.Cells.Where(t => t.IsEmpty())) {
                if (count > stackSize) {
                    count -= stackSize;
                    cell.Put(item, stackSize);
                } else {
                    cell.Put(item, count);
                    Storage.Fire();
                    return true;
                }
            }

            // This line is reached when cells run out first. Cells already filled keep what they
            // received, and the call returns false.
            Storage.Fire();
            return false;
        }

        /// <summary>
        /// Walks the cells exactly as Put does but changes nothing; it returns true when the whole
        /// count would fit.
        /// </summary>
        public bool IsEnoughSpace(ThingType value, int count = 1)
        {
            if (value.Is(Item.None) || count < 1) {
                return false;
            }

            Item item = _database.Get(value);

            if (item == null) {
                Debug.Log("[StackContainer] pick: " + value.Uid);
            }

            int stackSize = item.StackSize;

            if (item.Stackable) {
                foreach (Cell cell in Storage.Cells.Where(t => t.Quantity < stackSize && t.Contains(value))) {
                    if (cell.Quantity + count <= stackSize) {
                        return true;
                    }

                    int delta = stackSize - cell.Quantity;
                    count -= delta;
                }
            }

            foreach (Cell cell in Storage.Cells.Where(t => t.IsEmpty())) {
                if (count > stackSize) {
                    count -= stackSize;
                } else {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns how many of count fit. Example with stack size 10, a partial stack of 7, one
        /// empty cell and a count of 20: the partial stack takes 3, the empty cell takes 10, 7 are
        /// left, and the result is 13.
        /// </summary>
        public int GetFitAmount(ThingType value, int count)
        {
            int originalCount = count;
            Item item = _database.Get(value);
            int stackSize = item.StackSize;

            if (item.Stackable) {
                foreach (Cell cell in Storage.Cells.Where(t => t.Quantity < stackSize && t.Contains(value))) {
                    if (count >= stackSize - cell.Quantity) {
                        count -= stackSize - cell.Quantity;
                    } else {
                        return originalCount;
                    }
                }
            }

            foreach (Cell cell in Storage.Cells.Where(t => t.IsEmpty())) {
                if (count > stackSize) {
                    count -= stackSize;
                } else {
                    return originalCount;
                }
            }

            return originalCount - count;
        }

        public Item Head()
        {
            // Returns the item in the first non-empty cell in cell order, or null when every cell
            // is empty.
            return Storage.Cells.Where(t => !t.IsEmpty()).Select(t => t.Thing)
                .FirstOrDefault();
        }

        public void Select(ThingType value)
        {
            // Every cell holding the thing is marked selected and all other cells are cleared. The
            // method throws for None or when nothing matches, and notifies listeners only on
            // success.
            bool success = false;

            if (!value.Is(Item.None)) {
                foreach (Cell cell in Storage.Cells) {
                    if (cell.Contains(value)) {
                        cell.Selected = true;
                        success       = true;
                    } else {
                        cell.Selected = false;
                    }
                }
            }

            if (!success) {
                throw new Exception($"No item of \"{value}\" kind in inventory!");
            }

            Storage.Fire();
        }

        public int Count(ThingType value)
        {
            // None counts as zero; otherwise quantities are summed across every matching cell.
            return value.Is(Item.None) ? 0 : Storage.Cells.Where(t => t.Contains(value)).Sum(t => t.Quantity);
        }

        public int Count(string Uid)
        {
            // An empty uid or the None uid counts as zero.
            if (string.IsNullOrEmpty(Uid) || Uid == Item.None.Uid) {
                return 0;
            }

            return Storage.Cells.Where(t => t.Contains(Uid)).Sum(t => t.Quantity);
        }

        public bool Remove(ThingType value)
        {
            if (value.Is(Item.None)) {
                return false;
            }

            // Takes one unit from the first cell that holds the thing.
            foreach (Cell cell in Storage.Cells) {
                if (cell.Contains(value)) {
                    cell.Remove(1);
                    Storage.Fire();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks all cells contains value and removes it
        /// </summary>
        public bool Remove(ThingType value, int count)
        {
            // The total is checked up front, so a removal that cannot be completed changes
            // nothing. Example: cells holding 3 and 5 with a count of 6 empty the first cell and
            // take 3 from the second.
            if (value.Is(Item.None) || Count(value) < count) {
                return false;
            }

            foreach (Cell cell in Storage.Cells) {
                if (!cell.Contains(value)) {
                    continue;
                }

                int delta = cell.Quantity;

                if (delta >= count) {
                    cell.Remove(count);
                    Storage.Fire();
                    return true;
                }

                cell.Remove(delta);
                count -= delta;
            }

            Deselect();
            return true;
        }

        public bool IsEnoughResourcesForRecipe(Recipe recipe)
        {
            // True only when every ingredient's count is covered; an empty ingredient list gives
            // true.
            for (int i = 0; i < recipe.Ingredients.Length; i++) {
                if (Count(recipe.Ingredients[i].Thing) < recipe.Ingredients[i].Amount) {
                    return false;
                }
            }

            return true;
        }

        public int GetFirstIndex(string item)
        {
            Cell[] cells = Storage.Cells;
            // Matches on the uid string; returns -1 when no cell holds that item.
            Cell tool = cells.FirstOrDefault(x => x.Thing != null && x.Thing.Uid.Uid == item);

            if (tool == null) {
                return -1;
            }

            return Array.IndexOf(cells, tool);
        }

        public int GetFirstIndex(ThingUse thingUse)
        {
            // Finds the first cell whose item has the given use; returns -1 when there is none.
            Cell tool = Storage.Cells.FirstOrDefault(x => x.Thing != null && x.Thing.Use == thingUse);

            if (tool == null) {
                return -1;
            }

            return Array.IndexOf(Storage.Cells, tool);
        }

        public Item GetFirstItem(ThingUse thingUse)
        {
            Cell tool = Storage.Cells.FirstOrDefault(x => x.Thing != null && x.Thing.Use == thingUse);

            return tool == null ? null : tool.Thing;
        }
    }
}
