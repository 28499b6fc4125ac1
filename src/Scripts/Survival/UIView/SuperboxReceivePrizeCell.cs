/*
 * Prize cell that shows an icon and an amount and keeps both values, so callers can read back what
 * it shows through GetIcon and GetAmount.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class SuperboxReceivePrizeCell : MonoBehaviour
    {
        [SerializeField] private Image _iconImage;
        [SerializeField] private Text _amountText;

        private string _icon;
        private int _amount;
        
        /// <summary>
        /// The raw icon key and amount are stored before drawing, so the getters return exactly
        /// what was passed. Before the first Set call they return null and 0.
        /// </summary>
        public void Set(string icon, int amount)
        {
            _icon = icon;
            _amount = amount;
            UISupport.SetSprite(_iconImage, icon);
            _amountText.text = amount.ToString();
        }

        public string GetIcon()
        {
            return _icon;
        }
        
        public int GetAmount()
        {
            return _amount;
        }
    }
}
