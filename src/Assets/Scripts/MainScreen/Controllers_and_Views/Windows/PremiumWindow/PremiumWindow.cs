/*
 * View for the weekly premium window. It exposes its five buttons to a controller through Listen
 * and Unlisten, shows the texts it is given, and toggles the close button.
 */
using UnityEngine;
using UnityEngine.UI;

using Survival.Widgets.UI.Button;
using Survival.Views.UIView;

namespace MainScreen
{
    public class PremiumWindow : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UISimpleButton _buyButton;
        [SerializeField] private UISimpleButton _restoreButton;
        [SerializeField] private Text _bottomText;
        [SerializeField] private Text _subscribtionText;
        [SerializeField] private UISimpleButton _eula;
        [SerializeField] private UISimpleButton _privacy;

        /// <summary>
        /// Each action is bound to its own button, and Unlisten clears the same five.
        /// </summary>
        public virtual void Listen(System.Action onClose, System.Action onBuy, System.Action onRestore, System.Action onEula, System.Action onPrivacy)
        {
            _closeButton.Listen(onClose);
            _buyButton.Listen(onBuy);
            _restoreButton.Listen(onRestore);
            _eula.Listen(onEula);
            _privacy.Listen(onPrivacy);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _buyButton.Unlisten();
            _restoreButton.Unlisten();
            _eula.Unlisten();
            _privacy.Unlisten();
        }


        public override void Show(System.Action listen)
        {
            base.Show(listen);
            var rect = GetComponent<RectTransform>();
            // Zero offsets put the panel's edges on its anchors, so it fills the anchored area
            // once the base show logic has run.
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;
        }

        public void SetTexts(string bottomText, string subscribeText)
        {
            _bottomText.text = bottomText;
            _subscribtionText.text = subscribeText;
        }

        public void ShowCloseButton(bool show)
        {
            // Hides or shows the whole button object, so a hidden button receives no clicks.
            _closeButton.gameObject.SetActive(show);
        }
    }
}
