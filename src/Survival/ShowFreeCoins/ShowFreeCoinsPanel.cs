/*
 * A panel view with an amount label and one button. Show toggles the game object only when its
 * hierarchy-active state differs from the request.
 */
using Survival.Widgets.UI.Button;
namespace Survival.ShowFreeCoins
{
    using Acme.Gui.Abstractions;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class ShowFreeCoinsPanel : AbstractPanel
    {
        [SerializeField] private Text _count;
        [SerializeField] private UISimpleButton _button;

        public void Listen(Action onButton)
        {
            _button.Listen(onButton);
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }

        public void Set(int moneyValue)
        {
            // Example: a value of 50 is displayed as "+50".
            _count.text = string.Format("+{0}", moneyValue);
        }

        public void Show(bool cond)
        {
            // This reads activeInHierarchy, so a panel hidden only by an inactive parent still
            // gets SetActive(true).
            if(gameObject.activeInHierarchy != cond)
            {
                gameObject.SetActive(cond);
            }
        }
    }
}
