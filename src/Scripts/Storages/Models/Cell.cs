/*
 * One inventory slot. It holds an item reference, a quantity, a durability in points, and flags
 * for selection, availability and stack size. Quantity changes through Put, Add, SafeAdd and
 * Remove; durability changes through UseItem, Repair and SetDurability. A cell is empty when it
 * has no item. Reset clears the item, quantity, durability and selection together, which happens
 * when the quantity reaches zero or the durability wears out.
 */
using System;
using JetBrains.Annotations;
using Save;
using Survival.Views.EventsMessage;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Containers.Models
{
    [Serializable]
    public class Cell
    {
        [SerializeField] Item _thing;
        /// <summary>
        /// Invoked after a use that leaves durability above zero; it is not invoked when the item
        /// breaks.
        /// </summary>
        public   Action OnUpdateDurability;
        [SerializeField] int _quantity, _durability;
        public           bool Selected;
        [SerializeField] bool _isAvailable = true;
        /// <summary>
        /// Defaults to int.MaxValue. SafeAdd caps quantity by the item's own stack size, not by
        /// this value.
        /// </summary>
        [SerializeField] int _stackSize    = int.MaxValue;
       

         [CanBeNull]
        public Item Thing {
            get { return _thing; }
        }

        /// <summary>
        /// Value in points (only HP)
        /// </summary>
        public int Durability { get { return _durability; } }

        /// <summary>
        /// Value in percents
        /// </summary>
        public float DurabilityPercent { get { return _thing.Durability <= 0 ? 0f : (float)_durability / _thing.Durability; } }

        public int Quantity {
            get { return _quantity; }
        }

        public bool IsBroken { get { return _durability < 1; } }

        public bool IsAvailable { get { return _isAvailable; } }

        public int StackSize { get { return _stackSize; } }

        /// <summary>
        /// Replaces the item and restores full durability, but adds count to the existing quantity
        /// rather than overwriting it.
        /// </summary>
        public void Put(Item item, int count = 1)
        {
            _thing      = item;
            _durability = item.Durability;
            Add(count);
        }

        /// <summary>
        /// A durability argument of 0 means the item's full durability. When item is null, the item
        /// and quantity are still set but durability is left as it was.
        /// </summary>
        public void Set(Item item, int count = 1, int durability = 0)
        {
            _thing = item;
            _quantity = count;
            if(item == null) return;
            _durability = durability != 0 ? durability : item.Durability;
        }

        public void SetAvailable(bool isAvailable)
        {
            _isAvailable = isAvailable;
        }

        public void SetStackSize(int size)
        {
            _stackSize = size;
        }

        public void SetDurability(int count)
        {
            _durability = count;
        }

        public void Repair()
        {
            _durability = _thing.Durability;
        }

        /// <summary>
        /// Sandbox mode and zero durability skip wear. Example: durability 3 drops to 2 and raises
        /// the callback; at durability 1 the next use reaches 0, shows the broken message and
        /// resets the cell, removing the item.
        /// </summary>
        public void UseItem(int value = 1)
        {
            if (SaveGameManager.SandboxEnabled) return;
            if (_durability == 0) return;
            _durability -= value;
            if (_durability <= 0)
            {
                EventsMessageView.Instance.ToolBroke(_thing);
                Reset();
            }
            else
            {
                if (OnUpdateDurability != null) OnUpdateDurability();
            }
        }

        public bool Contains(ThingType thing)
        {
            return _thing != null && _thing.Uid == thing;
        }

        public bool Contains(string thing)
        {
            return _thing != null && _thing.Uid.Uid == thing;
        }

        public bool IsEmpty()
        {
            return _thing == null;
        }

        public void Add(int count = 1)
        {
            // Counts below 1 are forced to 1 and logged instead of being rejected.
            if (count < 1) {
                count = 1;
                Debug.LogError("Count can't be smaller than 1");
                Debug.LogError("очень странно что это происходит");
            }

            _quantity += count;
        }

        /// <summary>
        /// Unlike Add, this rejects counts below 1 by throwing and clamps at the item's stack size.
        /// With stack size 10 and quantity 8, adding 5 gives 10.
        /// </summary>
        public void SafeAdd(int count)
        {
            if (count < 1) {
                throw new Exception("Count can't be smaller than 1");
            }

            int delta = Quantity + count;

            if (delta > _thing.StackSize) {
                _quantity = _thing.StackSize;
            } else {
                _quantity = delta;
            }
        }

        public void Remove(int count)
        {
            // The sign of count is ignored. With a quantity of 5, Remove(5) resets the cell and
            // Remove(7) throws.
            count =  Math.Abs(count);
            _quantity -= count;

            if (_quantity == 0) {
                Reset();
            } else if (_quantity < 0) {
                throw new Exception($"Not enough of items{Quantity}/{count}");
            }
        }

        public void Reset()
        {
            _thing    = null;
            _quantity = 0;
            Selected  = false;
            _durability = 0;
        }

        /// <summary>
        /// Copies the item, quantity, durability and selection, but not availability or stack size.
        /// </summary>
        public void CopyFrom(Cell other)
        {
            _thing      = other._thing;
            _quantity   = other._quantity;
            _durability = other._durability;
            Selected    = other.Selected;
        }

        public void Swap(Cell other)
        {
            // Nothing happens when the other cell is empty. Otherwise item, quantity, durability
            // and availability are exchanged (stack size is not), and both selection flags are
            // cleared.
            if (other._thing == null) {
                return;
            }

            Item tmpT   = other._thing;
            int  tmpQ   = other._quantity;
            int  tmpD   = other._durability;
            bool tmpAvl = other._isAvailable;

            other._thing     = _thing;
            other._quantity  = _quantity;
            other._isAvailable = _isAvailable;
            other._durability = _durability;
            _thing           = tmpT;
            _quantity        = tmpQ;
            _durability = tmpD;
            _isAvailable = tmpAvl;
            Selected         = false;
            other.Selected   = false;
        }

        public bool EqualByThingClass(ThingUse thingUse)
        {
            return _thing != null && _thing.Use == thingUse;
        }
    }
}
