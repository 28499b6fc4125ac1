/*
 * Sliding window view that shows one slot per item with its quantity and localized name, up to the
 * number of slots, and wires its close buttons to a caller's action.
 */
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Acme.Localization.Controllers;
using Survival.Widgets.UI.Button;
using System;
using Things.Models;
namespace DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem
{
    public class NoHaveItemView : SlidingWindowPrefab
    {
        [Inject]
        private LocalizationManager _localization;
        [SerializeField]
        private UIUpgradableResultSlot[] _slots;
        [SerializeField]
        private Text[] _slotForNames;
        [SerializeField]
        private UISimpleButton[] _onCloseButtons;
        public void Listen(Action onClose)
        {
            foreach (var button in _onCloseButtons)
                button.Listen(onClose);
        }

        /// <summary>
        /// Slots beyond items.Length are hidden together with their labels, so four slots and two
        /// items show slots 0 and 1. quantity must be at least as long as items, and _slotForNames
        /// at least as long as _slots.
        /// </summary>
        public void SetItems(Item[] items, int[] quantity)
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                if (i >= items.Length)
                {
                    _slots[i].gameObject.SetActive(false);
                    _slotForNames[i].gameObject.SetActive(false);

                    continue;
                }
                _slots[i].gameObject.SetActive(true);
                _slots[i].Set(items[i], quantity[i],true,-1);
                _slotForNames[i].gameObject.SetActive(true);
                // The label text is the localized Name entry keyed by the item's uid.
                _slotForNames[i].text = _localization.Get(items[i].Uid.Uid, "Name", false);
            }
        }

        /// <summary>
        /// Releases the listener of every close button registered through Listen.
        /// </summary>
        public override void Unlisten()
        {
            foreach (var button in _onCloseButtons)
                button.Unlisten();
        }
    }

}
