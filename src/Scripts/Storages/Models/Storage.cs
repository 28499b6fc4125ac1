/*
 * An array of cells that can be resized, plus a list of change listeners. Cells are created empty
 * at construction and when the array grows; shrinking drops the cells at the end. By default,
 * Clear and the counting helpers only touch destructible, non-special items. Fire calls every
 * registered callback; StackContainer calls it after changing cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Containers.Models
{
    [Serializable]
    public class Storage : IStorage
    {
        [Serializable]
        public class Settings
        {
            public int    Size;
            public string Uid;
            public bool   Resizable;
        }
        readonly string        _saveKey;
        readonly List<Action> _listeners = new List<Action>();

        public Storage(Settings settings)
        {
            Uid       = settings.Uid;
            Resizable = settings.Resizable;
            _saveKey  = "Container[" + settings.Uid + "].DataRaft";
            Cells     = new Cell[settings.Size];

            for (int i = 0, len = settings.Size; i < len; i++) {
                Cells[i] = new Cell();
            }
        }

        public string Uid       { get; private set; }
        public bool   Resizable { get; private set; }
        public Cell[] Cells     { get; private set; }

        /// <summary>
        /// Returns the first selected cell in array order, or null when none is selected.
        /// </summary>
        public Cell Selected {
            get {
                for (int i = 0, len = Cells.Length; i < len; i++) {
                    if (Cells[i].Selected) {
                        return Cells[i];
                    }
                }

                return null;
            }
            
        }

        public int Length {
            get { return Cells.Length; }
        }

        public void Resize(int size)
        {
            // Growing keeps every existing cell object at its index and adds empty ones; going
            // from 4 to 6 keeps cells 0–3 and adds 4–5.
            if (size >= Cells.Length) {
                Cell[] newCells = new Cell[size];

                for (int i = 0; i < size; i++) {
                    newCells[i] = new Cell();
                }

                Cells.CopyTo(newCells, 0);
                Cells = newCells;
            } else {
                // Shrinking from 6 to 4 keeps cells 0–3 and drops cells 4–5 along with whatever
                // they held.
                Cell[] newCells = new Cell[size];

                for (int i = 0; i < size; i++) {
                    newCells[i] = Cells[i];
                }

                Cells = newCells;
            }
        }

        public void ResizeOnDelta(int delta)
        {
            // A negative delta shrinks the array; 10 cells with a delta of -2 leaves 8.
            Resize(Cells.Length + delta);
        }

        public Cell Find(Things.Models.ThingType kind)
        {
            for (int i = 0, len = Cells.Length; i < len; ++i) {
                if (Cells[i].Thing != null && Cells[i].Thing.Uid == kind) {
                    return Cells[i];
                }
            }

            return null;
        }

        public void Clear(bool hardReset = false)
        {
            for (int i = 0, len = Cells.Length; i < len; i++) {
                // Without hardReset, empty cells, special items and indestructible items are
                // skipped. With hardReset, every cell is reset.
                if(!hardReset && (Cells[i].Thing == null || Cells[i].Thing.IsSpecial || !Cells[i].Thing.IsDesctructable)) continue;
                Cells[i].Reset();
            }
        }

        /// <summary>
        /// Keeps the first `after` cells holding destructible, non-special items and resets later
        /// ones. With after set to 2 and such items in cells 0, 3 and 5, only cell 5 is reset.
        /// </summary>
        public void ClearAfterCells(int after)
        {
            int count = 0;
            for (int i = 0; i < Cells.Length; i++) {
                if (Cells[i].Thing != null && Cells[i].Thing.IsDesctructable && !Cells[i].Thing.IsSpecial) {
                    count++;
                    if(count <= after) continue;
                    Cells[i].Reset();
                }
            }
        }
        
        /// <summary>
        /// Sums the quantities of the first amountCells qualifying cells. With amountCells 2 and
        /// qualifying quantities 4, 7 and 9, the result is 11.
        /// </summary>
        public int GetItemsQuantityInFirstFilledCells(int amountCells)
        {
            int count = 0;
            int quantity = 0;
            for (int i = 0; i < Cells.Length; i++) {
                if (Cells[i].Thing == null || !Cells[i].Thing.IsDesctructable || Cells[i].Thing.IsSpecial) continue;
                if (++count > amountCells) continue;
                
                quantity += Cells[i].Quantity;
            }
            return quantity;
        }

        public void Listen(Action callback)
        {
            // Duplicate callbacks are ignored, so each callback runs at most once per Fire.
            if (!_listeners.Contains(callback)) {
                _listeners.Add(callback);
            }
        }

        public void Unlisten(Action callback)
        {
            if (_listeners.Contains(callback)) {
                _listeners.Remove(callback);
            }
        }

        public void Fire()
        {
            // Any InvalidOperationException is logged and ends the loop, skipping the remaining
            // callbacks. This includes the one List throws when a callback listens or unlistens
            // during the loop.
            try {
                foreach (Action callback in _listeners) {
                    callback();
                }
            } catch (InvalidOperationException ex) {
                Debug.LogError("Error in Storage.Fire " + ex.Message);
            }
        }
    }
}
