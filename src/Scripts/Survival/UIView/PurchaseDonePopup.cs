/*
 * Purchase confirmation popup built on the sliding window base. Listen attaches the ok and close
 * callbacks, and it overrides Unlisten because the base version throws. Set shows the icon plus
 * either the money block or the item block, never both, and writes the count into whichever block
 * is shown.
 */
using System;
using Acme.Localization.Components;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace Survival.Views.UIView
{
    public class PurchaseDonePopup : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _ok;
        [SerializeField] private Image _icon;
        
        [Header("Деньги")]
        [SerializeField] private GameObject _moneyBlock;
        [SerializeField] private Text _count;
        [SerializeField] private Text _freeCount;

        [Header("Предметы")]
        [SerializeField] private GameObject _itemBlock;
        [SerializeField] private Text _nameItem;
        [SerializeField] private Text _countItem;
        
        public PurchaseDonePopup()
        {
        }

        public void Listen(Action onOk, Action onClose)
        {
            _close.Listen(onClose);
            _ok.Listen(onOk);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _ok.Unlisten();
        }

        /// <summary>
        /// When money is true, the count goes to the money block; when false, the item name and
        /// count go to the item block. For example, Set(icon, 50, true) shows "50" in the money
        /// block. itemName defaults to empty, so money calls can leave it out.
        /// </summary>
        public void Set(string icon, int count, bool money, string itemName = "")
        {
            global::Other.UISupport.UISupport.SetSprite(_icon, icon);
            _moneyBlock.SetActive(money);
            _itemBlock.SetActive(!money);
            if (money)
            {
                _count.text = count.ToString();
            }
            else
            {
                _nameItem.text = itemName;
                _countItem.text = count.ToString();
            }
        }
    }
}
