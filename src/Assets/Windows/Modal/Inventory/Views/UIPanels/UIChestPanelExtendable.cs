/*
 * Inventory panel for chests that adds put-all and get-all buttons on top of the inherited
 * inventory callbacks. Listen wires the base callbacks and then both buttons, Unlisten releases
 * the base listeners and then the buttons, and RefreshButtons sets each button's state.
 */
using Acme.Helpers;
using Survival.Controllers;
using Survival.Views.UIPanels;
using System;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIPanels
{
    public class UIChestPanelExtendable : UIInventoryPanelExtendable
    {
        [SerializeField] private UISwitchButton _putAllInChest;
        [SerializeField] private UISwitchButton _getAllFromChest;

        public void Listen(
            Action<int, Containers.IStorage> onInventory,
            Action<int, Containers.IStorage> onInventoryDrag,
            Action onBuy,
            Action onBuyVideo,
            UIDragItem dragItem,
            Action onPut,
            Action onGet)
        {
            Listen(onInventory, onInventoryDrag, onBuy, onBuyVideo, dragItem);
            
            _putAllInChest.Listen(onPut);
            _getAllFromChest.Listen(onGet);
        }
    
        public override void Unlisten()
        {
            base.Unlisten();

            _putAllInChest.Unlisten();
            _getAllFromChest.Unlisten();
        }

        /// <summary>
        /// Mind the argument order: the get state comes first, but the put button is set first.
        /// </summary>
        public void RefreshButtons(bool stateGetButton, bool statePutButton)
        {
            _putAllInChest.Set(statePutButton);
            _getAllFromChest.Set(stateGetButton);
        }
    }
}
