/*
 * Fans calls out to a fixed, serialized array of bonfire slots, either to every slot or to one
 * chosen by index. Callers must pass an index inside the slot array. Listen wires each slot's four
 * buttons to callbacks that receive that slot's index.
 */
using System;
using Things.Models;
using UnityEngine;

namespace Survival.Widgets
{
    public class UIBonfireProgressContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIBonfireProgressSlot[] _slots;

        public void SetCostBuyCells(int buyCost, bool firstBuy)
        {
            foreach (var slot in _slots) slot.SetCostBuy(buyCost, firstBuy);
        }

        public void SetCostSpeedUp(int index, int cost)
        {
            _slots[index].SetCostSpeedup(cost);
        }
        
        public void SetDublonIcon(bool cond)
        {
            foreach (var slot in _slots) slot.SetDublonIcon(cond);
        }

        public void SetSlot(int index, int condition)
        {
            _slots[index].SetState(condition);
        }

        public void SetItem(int index, Item sprite, int count, string buttonText)
        {
            // Nothing happens when the item is null or the slot entry is missing.
            if (sprite == null || _slots[index] == null) return;
            _slots[index].SetItem(sprite, buttonText, count);
        }

        public void ResetItem(int index)
        {
            _slots[index].ResetItem();
        }

        public void SetTimer(int index, int time)
        {
            _slots[index].SetTimer(time);
        }

        public void Listen(Action<int> onBuy, Action<int> onTake, Action<int> onSpeedUp, Action<int> onFirstBuy)
        {
            for (var i = 0; i < _slots.Length; i++)
            {
                // Copying i gives each lambda its own index. Capturing the shared loop variable
                // instead would make every slot report the array length.
                var j = i;
                _slots[i].Listen(() => onBuy(j), () => onTake(j), () => onSpeedUp(j), () => onFirstBuy(j));
            }
        }

        public void Unlisten()
        {
            foreach (var slot in _slots) slot.Unlisten();
        }

        public void SetBlink(int index, bool cond)
        {
            _slots[index].SetBlink(cond);
        }

        public void ShowHint(int index, string text, string icon)
        {
            _slots[index].ShowHint(text, icon);
        }

        public void Activate(int index, bool cond)
        {
            // Shows or hides the slot's whole GameObject rather than changing its state.
            _slots[index].gameObject.SetActive(cond);
        }
    }
}
