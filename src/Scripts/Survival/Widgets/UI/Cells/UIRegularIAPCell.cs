/*
 * Shop entry for a Goods item. Set fills the texts and the icon, and Listen stores a callback and
 * the goods and wires the buy button to Click, which passes the stored goods to the callback.
 */
using System;
using Acme.Market;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Survival.Widgets.UI.Cells_Controllers
{
    public class UIRegularIAPCell : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private UISimpleButton _buyButton;
        [SerializeField] private Text _name;
        [SerializeField] private Text _count;
        [SerializeField] private Text _cost;
        [SerializeField] private Text _sale;
        [SerializeField] private SpecialOffer _specialOffer;

        private Action<Goods> oncClick;
        private Goods _good;

        public void Set(string header, string icon, string dublonCount, string cost, string sale)
        {
            _icon.SetSprite(icon);
            _name.text = header;
            _cost.text = cost;
            _sale.text = sale;
            _count.text = global::Utils.Helpers.SetSpaces(dublonCount);
        }

        public void Listen(Action<Goods> onSelect, Goods good)
        {
            oncClick = onSelect;
            _good = good;
            _buyButton.Listen(Click);
        }

        public void Unlisten()
        {
            // Clearing both fields makes a later Click do nothing until Listen is called again.
            oncClick = null;
            _good = null;
            _buyButton.Unlisten();
        }

        public void Click()
        {
            oncClick?.Invoke(_good);
        }

        /// <summary>
        /// Forwards the flag and the offer type to the SpecialOffer view; the type defaults to
        /// None.
        /// </summary>
        public void SetSpecial(bool cond, SpecialOffer.OfferType type = SpecialOffer.OfferType.None)
        {
            _specialOffer.Show(cond, type);
        }
    }
}
