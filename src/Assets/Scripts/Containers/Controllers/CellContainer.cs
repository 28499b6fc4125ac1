/*
 * Adds index-based operations that change cells on top of AbstractContainer, and calls
 * Storage.Fire after each successful change so listeners refresh. Check bounds every index. Failed
 * operations return false and fire nothing. SwapOrCombine is the main drag-and-drop operation. It
 * merges equal stacks, swaps different items, or moves a displaced stack into another
 * CellContainer.
 */
using System.Linq;
using Containers.Models;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Containers.Controllers {
    public class CellContainer : AbstractContainer {
        [Inject]
        public CellContainer(IStorage storage, Things.Models.Items database) : base(storage, database) {
        }

        /// <summary>
        /// Put accepts an empty cell or one holding the same thing. A stackable item goes in only
        /// if the whole count fits, so 8 plus 3 with a StackSize of 10 adds nothing and returns
        /// false. A non-stackable item needs an empty cell and a count of exactly 1.
        /// </summary>
        public bool Put(int index, ThingType thing, int count = 1) {
            if (!Check(index) || thing == Item.None || count < 1) {
                return false;
            }
            
            Cell cell = Storage.Cells[index];
            if (cell.IsEmpty() || cell.Thing.Is(thing)) {
                Item item = _database.Get(thing);
                if (item.Stackable) {
                    if (cell.Quantity + count <= item.StackSize) {
                        cell.Put(item, count);
                        Storage.Fire();
                        return true;
                    }
                    return false;
                }
                if (cell.IsEmpty() && count == 1) {
                    cell.Put(item, count);
                    Storage.Fire();
                    return true;
                }
            }
            return false;
        }

        public int FindFirstEmpty() {
            int length = Storage.Cells.Length;
            int result = -1;

            // Returns the first empty index, or -1 when no cell is empty.
            for (int i = 0; i < length; i++) {
                if (Storage.Cells[i].IsEmpty()) {
                    result = i;
                    break;
                }
            }

            return result;
        }

        public bool Remove(int index, ThingType thing, int count = 1) {
            if (!Check(index) || thing == Item.None || count < 1) {
                return false;
            }
            
            Cell cell = Storage.Cells[index];
            // Rejects an empty cell or a different thing. What happens when count exceeds the
            // quantity is left to Cell.Remove.
            if (cell.IsEmpty() || !cell.Thing.Is(thing)) {
                return false;
            }
            
            cell.Remove(count);
            Storage.Fire();
            return true;
        }

        /// <summary>
        /// other may belong to any storage. Only this container's storage fires, so listeners on
        /// the other storage get no notification.
        /// </summary>
        public bool Swap(int a, Cell other) {
            if (!Check(a)) {
                return false;
            }
            
            if (Storage.Cells[a] == other) {
                return false;
            }
            
            Storage.Cells[a].Swap(other);
            Storage.Fire();
            return true;
        }
    
        /// <summary>
        /// Moves the contents of other into cell a. Equal stackable things are merged, different
        /// things are swapped, and a displaced stack may be moved into container. It returns false
        /// and fires nothing if a is out of range, other is the same cell, other is empty in the
        /// last branch, or the displaced stack finds no room.
        /// </summary>
        public bool SwapOrCombine(int a, Cell other, CellContainer container) {
            if (!Check(a)) {
                return false;
            }
            
            Cell cell = Storage.Cells[a];
            if (cell == other) {
                return false;
            }
            
            if (cell.Thing != null && other.Thing != null && other.Thing.Stackable) {
                if (other.Thing.Is(cell.Thing.Uid)) {
                    // combine
                    int maxStackSize = cell.StackSize != int.MaxValue ? cell.StackSize : Mathf.Min(cell.StackSize, cell.Thing.StackSize);
                    if (other.Quantity + cell.Quantity <= maxStackSize) {
                        cell.Add(other.Quantity);
                        other.Reset();
                    } else {
                        // A partial merge fills cell up to the cap and leaves the rest in other.
                        // With a cap of 20, cell at 15 and other at 10, 5 units move and other
                        // keeps 5.
                        int can = Mathf.Min(maxStackSize - cell.Quantity, other.Quantity);
                        if (can > 0) {
                            cell.Add(can);
                            other.Remove(can);
                        }
                    }
                } else {
                    // Different things: the cells swap when the incoming quantity fits this cell's
                    // StackSize.
                    if (other.Quantity <= cell.StackSize) {
                        Storage.Cells[a].Swap(other);
                    } else {
                        // Otherwise cell takes only StackSize units of the incoming thing and the
                        // remainder stays in other. The displaced stack is saved here so it can be
                        // placed in container or restored.
                        Item tempThing = cell.Thing;
                        int tempQuantity = cell.Quantity;
                        int tempDurability = cell.Durability;
                        cell.Set(other.Thing, cell.StackSize);
                        other.Remove(cell.StackSize);

                        bool isPut = false;

                        Cell[] enableCell = container.Storage.Cells.Where(c => c.Thing == tempThing).ToArray();

                        // The displaced stack goes to the first cell holding the same thing that
                        // can take the whole quantity. Partial fills are not attempted.
                        foreach (var itemCell in enableCell) {
                            int maxStackSize = Mathf.Min(itemCell.StackSize, itemCell.Thing.StackSize);
                            if (itemCell.Quantity + tempQuantity <= maxStackSize) {
                                itemCell.Put(tempThing, tempQuantity);
                                isPut = true;
                                break;
                            }
                        }

                        if (!isPut) {
                            if (container.Full()) {
                                // No room anywhere: cell gets its original thing, quantity and
                                // durability back, and the split units return to other.
                                cell.Set(tempThing, tempQuantity, tempDurability);
                                other.Add(cell.StackSize);
                                return false;
                            }

                            int cellIndex = container.FindFirstEmpty();
                            if(cellIndex == -1) {
                                cell.Set(tempThing, tempQuantity, tempDurability);
                                other.Add(cell.StackSize);
                                return false;
                            }
                            
                            container.Storage.Cells[cellIndex].Put(tempThing, tempQuantity);
                        }
                    }
                }
            } else {
                // This branch runs when either cell is empty or the incoming thing is not
                // stackable.
                if (other.Thing == null) {
                    return false;
                }
                // An oversized incoming stack is split. Cell receives one full stack of the item
                // and the surplus stays in other.
                if (other.Quantity <= other.Thing.StackSize) {
                    Storage.Cells[a].Swap(other);
                } else {
                    cell.Put(other.Thing, other.Thing.StackSize);
                    other.Remove(other.Thing.StackSize);
                }
            }
            
            Storage.Fire();
            return true;
        }

        public void Select(int index) {
            if (Check(index)) {
                Storage.Cells[index].Selected = true;
                Storage.Fire();
            }
        }

        public void Deselect(int index) {
            if (Check(index)) {
                Storage.Cells[index].Selected = false;
                Storage.Fire();
            }
        }

        private bool Check(int index) {
            // Valid indices run from 0 to Length minus 1, so -1 and Length are rejected.
            return index > -1 && index < Storage.Length;
        }
    }
}
