/*
 * Pause and settings window with volume and sensitivity sliders, on/off button pairs for vibration
 * and graphics, and buttons for language, restore purchases, social links, rate-us, main menu and
 * new game. Listen wires every control, and each on/off pair shares one toggle callback. After a
 * toggle, the caller calls SetVibration or SetGraphics to show the matching button. Show and Hide
 * set the alpha of the root CanvasGroup and every child CanvasGroup before passing to the animated
 * base implementation.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIPauseView : AnimationWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _newGame;
        [SerializeField]
        private UISimpleButton _close;
        [SerializeField]
        private Slider _volume;
        [SerializeField]
        private Slider _sensivity;
        [SerializeField]
        private UISimpleButton _language;
        [SerializeField]
        private UISimpleButton _vibrationOn;
        [SerializeField]
        private UISimpleButton _vibrationOff;
        [SerializeField]
        private UISimpleButton _graphicsOn;
        [SerializeField]
        private UISimpleButton _graphicsOff;
        [SerializeField]
        private UISimpleButton _restorePurchases;

        [SerializeField]
        private UISimpleButton _mainMenuButton;
        
        [Header("Кнопки соц.сетей")]
        [SerializeField]
        private UISimpleButton _facebookButton;
        [SerializeField]
        private UISimpleButton _vkButton;
        [SerializeField]
        private UISimpleButton _instagramButton;

        [SerializeField]
        private UISimpleButton _rateUsButton;
        
        public void Listen(
            Action onClose,
            Action<float> onVolume,
            Action<float> onSensivity,
            Action onLanguage,
            Action onVibrate,
            Action onGraphics,
            Action onRestore,
            Action onNewGame,
            Action<string> onSocial,
            Action onRateUs,
            Action onMainMenu)
        {
            _close.Listen(onClose);
            // The close button and the base close hook both invoke onClose.
            ListenClose(onClose);
            _volume.ListenChange(onVolume);
            _sensivity.ListenChange(onSensivity);
            _language.Listen(onLanguage);
            // Both vibration buttons call the same onVibrate, and SetVibration keeps only one of
            // them visible.
            _vibrationOff.Listen(onVibrate);
            _vibrationOn.Listen(onVibrate);
            _graphicsOn.Listen(onGraphics);
            _graphicsOff.Listen(onGraphics);
            _restorePurchases.Listen(onRestore);
            // Each social button passes its own fixed key string to onSocial, so a single handler
            // serves all three.
            _vkButton.Listen(onSocial, "Vk");
            _facebookButton.Listen(onSocial, "Facebook");
            _instagramButton.Listen(onSocial, "Instagram");
            _rateUsButton.Listen(onRateUs);
            _mainMenuButton.Listen(onMainMenu);

            // New game is offered only in the active scene named "Game"; elsewhere the button is
            // disabled, hidden, and given no callback.
            if (SceneManager.GetActiveScene().name != "Game")
            {
                _newGame.enabled = false;
                _newGame.gameObject.SetActive(false);
            }
            else
            {
                _newGame.Listen(onNewGame);
            }
           
        }

        public void SetVisibleVkontakteButton(bool visible)
        {
            // These two social buttons are mutually exclusive: true shows the first and hides the
            // second.
            this._vkButton.gameObject.SetActive(visible);
            this._facebookButton.gameObject.SetActive(!visible);
        }

        public void SetVibration(bool vibrate)
        {
            // Exactly one button of the pair is active, and true shows the "on" button.
            if (vibrate)
            {
                this._vibrationOn.gameObject.SetActive(true);
                this._vibrationOff.gameObject.SetActive(false);
            }
            else
            {
                this._vibrationOn.gameObject.SetActive(false);
                this._vibrationOff.gameObject.SetActive(true);
            }
        }
        
        public void SetGraphics(bool cellShader)
        {
            if (cellShader)
            {
                this._graphicsOn.gameObject.SetActive(true);
                this._graphicsOff.gameObject.SetActive(false);
            }
            else
            {
                this._graphicsOn.gameObject.SetActive(false);
                this._graphicsOff.gameObject.SetActive(true);
            }
        }


        public override void Show(Action listen)
        {
            // Alpha is forced back to 1 on the root and on all children before the base show runs,
            // which reverses what Hide set.
            CanvasGroup group = this.GetComponent<CanvasGroup>();
            group.alpha = 1;
            CanvasGroup[] subgroups = this.GetComponentsInChildren<CanvasGroup>();
            foreach (var subgroup in subgroups)
                subgroup.alpha = 1;
            base.Show(listen);
        }

        public override void Hide(Action onComplete)
        {
            CanvasGroup group = this.GetComponent<CanvasGroup>();
            // Without a CanvasGroup on the root, Hide returns at once, and neither base.Hide nor
            // onComplete is reached.
            if (group == null)
                return;
            group.alpha = 0;
            CanvasGroup[] subgroups = this.GetComponentsInChildren<CanvasGroup>();
            if (subgroups == null) return;
            foreach (var subgroup in subgroups)
                if (subgroup != null)
                    subgroup.alpha = 0;
            // The base hide runs only after every group's alpha is already 0.
            base.Hide(onComplete);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _volume.UnlistenAll();
            _sensivity.UnlistenAll();
            _language.Unlisten();
            _vibrationOff.Unlisten();
            _vibrationOn.Unlisten();
            _graphicsOn.Unlisten();
            _graphicsOff.Unlisten();
            _restorePurchases.Unlisten();
            _vkButton.Unlisten();
            _facebookButton.Unlisten();
            _instagramButton.Unlisten();
            _rateUsButton.Unlisten();
            _mainMenuButton.Unlisten();
            _newGame.Unlisten();

        }

        /// <summary>
        /// Setting Slider.value raises the slider's onValueChanged event whenever the value
        /// actually changes.
        /// </summary>
        public void SetSensivity(float value)
        {
            this._sensivity.value = value;
        }

        public void SetVolume(float value)
        {
            this._volume.value = value;
        }
    }
}
