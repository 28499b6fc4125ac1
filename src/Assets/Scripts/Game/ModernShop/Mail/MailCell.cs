/*
 * Shows one mail entry: an item slot with its quantity, a name, a take button and an optional
 * description. Callers fill it through its own Set overloads and Listen instead of the shared Data
 * path.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.ModernShop.Mail
{
    public class MailCell : ModernShopBaseCellView
    {       
        [SerializeField] private UIUpgradableResultSlot _slot;
        [SerializeField] private GameObject             _activeButton;
        [SerializeField] private GameObject             _nonActiveButton;
        [SerializeField] private Text                   _buttonText;
        
        /// <summary>
        /// The button label is upper-cased here, so callers can pass it in any case.
        /// </summary>
        public void Set(Things.Models.Item item, int quantity, string name, string buttonName)
        {
            _slot.Set(item, quantity);
            _buttonText.text = buttonName.ToUpper();
            _name.text = name;
        }

        public void Set(string description)
        {
            _description.text = description;
        }

        /// <summary>
        /// Only one of the two button objects is visible at a time.
        /// </summary>
        public void SetActive(bool isActive)
        {
            _activeButton.SetActive(isActive);
            _nonActiveButton.SetActive(!isActive);
        }
        
        /// <summary>
        /// The index is passed back to onTake, so it should match the message's position in the
        /// mail list.
        /// </summary>
        public void Listen(Action<int> onTake, int index)
        {
            _button.Listen(onTake, index);
        }
        
        /// <summary>
        /// MainSet calls this hook, but it does nothing here because the cell's content comes from
        /// the overloads above.
        /// </summary>
        protected override void Set(Data data)
        {
            return;
        }
    }
}
