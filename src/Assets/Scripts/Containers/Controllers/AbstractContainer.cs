/*
 * Wraps one IStorage and the item database and answers read-only queries over the storage's cells.
 * It also forwards change listeners to the storage, and subclasses add the operations that change
 * cells.
 */
using System;
using System.Linq;
using Containers.Models;
using UnityEngine;
using Zenject;

namespace Containers.Controllers {
    public abstract class AbstractContainer {
        public readonly IStorage Storage;
        protected readonly Things.Models.Items _database;

        [Inject]
        protected AbstractContainer(IStorage storage, Things.Models.Items database) {
            Storage = storage;
            _database = database;
        }

        public Cell Selected() {
            return Storage.Selected;
        }

        public bool Contains(Things.Models.ThingType value) {
            // The None item never counts as contained, even if cells report it.
            if (value.Is(Things.Models.Item.None)) {
                return false;
            }
            
            return Storage.Cells.Any(t => t.Contains(value));
        }
        
        public bool Contains(string value) {
            // A null or empty id, or the literal text "null", is treated as absent before any cell
            // is searched.
            return !string.IsNullOrEmpty(value) && value != "null" && Storage.Cells.Any(t => t.Contains(value));
        }

        public bool ContainsThingUse(Things.Enums.ThingUse value) {
            return Storage.Cells.Any(t => t.EqualByThingClass(value));
        }

        public void Clear() {
            Storage.Clear();
        }

        public void ClearAll() {
            Storage.Clear(true);
        }

        public int Empty() {
            // Starts at -1 so the first cell checked becomes index 0. For example, cells [full,
            // empty, empty] return 1, and -1 means there is no empty cell.
            int num = -1;
            foreach (Cell cell in Storage.Cells) {
                ++num;
                if (cell.IsEmpty()) {
                    return num;
                }
            }
            return -1;
        }

        public bool Full() {
            // A storage with zero cells counts as full.
            foreach (Cell cell in Storage.Cells) {
                if (cell.IsEmpty()) {
                    return false;
                }
            }
            return true;
        }

        public void Deselect() {
            Cell selected = Storage.Selected;
            if (selected != null) {
                // Clears only the flag. Unlike CellContainer.Deselect(int), no change notification
                // is fired.
                selected.Selected = false;
            }
        }

        public void Listen(Action callback) {
            Storage.Listen(callback);
        }

        public void Unlisten(Action callback) {
            Storage.Unlisten(callback);
        }
    }
}
