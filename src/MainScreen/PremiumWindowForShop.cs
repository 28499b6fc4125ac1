/*
 * View for the shop's premium window, with several buy buttons and three price texts, wiring its
 * controls to controller actions.
 */
using UnityEngine;
using UnityEngine.UI;

using Survival.Views.UIView;
using Survival.Widgets.UI.Button;

namespace MainScreen
{
    public class PremiumWindowForShop : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UISimpleButton[] _buyButtons;

        [SerializeField] private Text _bottomText;
        [SerializeField] private Text _cost2Text;
        [SerializeField] private Text _cost3Text;
        [SerializeField] private UISimpleButton _eula;
        [SerializeField] private UISimpleButton _privacy;
        public virtual void Listen(System.Action onClose, System.Action<int> onBuy, System.Action onEula, System.Action onPrivacy)
        {
            _closeButton.Listen(onClose);

            for (int i = 0; i < _buyButtons.Length; i++)
            {
                // Each buy button passes its array index to onBuy, so the caller picks the offer
                // by position. Reordering the array in the inspector changes which index a button
                // reports.
                _buyButtons[i].Listen(onBuy, i);
            }

            _eula.Listen(onEula);
            _privacy.Listen(onPrivacy);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();

            for (int i = 0; i < _buyButtons.Length; i++)
            {
                _buyButtons[i].Unlisten();
            }
            _eula.Unlisten();
            _privacy.Unlisten();
        }

        public void SetCostTexts(string txt1, string txt2, string txt3)
        {
            // The first text goes to the bottom label and the other two go to the cost labels.
            _bottomText.text = txt1;
            _cost2Text.text = txt2;
            _cost3Text.text = txt3;
        }
    }
}
