/*
 * Sliding pop-up for a superbox. Listen wires caller callbacks to its buttons. ShowOpenButton
 * picks which action button is visible for the box type, and SetWindowByType sets the matching
 * header and icon. Refresh fills the reward slots from shop items.
 */
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using DefaultNamespace.ModernShop;
using Other.UISupport;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views
{
    public class SuperboxWindow : SlidingWindowPrefab, IPopUp
    {
        #region Serilize Fields
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private UISimpleButton[] _closeButton;
        [SerializeField] private UISimpleButton _openButton;
        [SerializeField] private UISimpleButton _timerButton;
        [SerializeField] private UISimpleButton _goButton;
        [SerializeField] private UISimpleButton _freeButton;
        [SerializeField] private UISimpleButton _dublonButton;
        [SerializeField] private Text _headerText;
        [SerializeField] private Image _icon;

        /// <summary>
        /// Text inside the timer button, found on first use and then cached.
        /// </summary>
        private Text _timerText;

        #endregion

        #region Inject
        [Inject] private LocalizationManager _localization;

        #endregion

        #region Public Methods

        /// <summary>
        /// Every close button gets the same close callback, which is also passed to the window's
        /// own close hook. The timer button gets no callback.
        /// </summary>
        public void Listen(Action onClose, Action onOpen, Action onGo, Action onFree, Action onDublon)
        {
            for (int i = 0; i < _closeButton.Length; i++)
            {
                 _closeButton[i].Listen(onClose);
            }
            ListenClose(onClose);
            _openButton.Listen(onOpen);
            _goButton.Listen(onGo);
            _freeButton.Listen(onFree);
            _dublonButton.Listen(onDublon);
        }

        /// <summary>
        /// Needs at least two close buttons; by default the first is shown and the second hidden.
        /// Free hides the first one too. Go and Chest each show one action button. Any other type
        /// shows the dublon button, plus either the open button (show true) or the timer button
        /// with its text (show false).
        /// </summary>
        public void ShowOpenButton(SuperboxManager.TypeSuperbox type, bool show, string timer)
        {
            _closeButton[0].gameObject.SetActive(true);
            _closeButton[1].gameObject.SetActive(false);
            switch (type)
            {
                case SuperboxManager.TypeSuperbox.Free:
                    _openButton.gameObject.SetActive(false);
                    _timerButton.gameObject.SetActive(false);
                    _goButton.gameObject.SetActive(false);
                    _freeButton.gameObject.SetActive(true);
                    _dublonButton.gameObject.SetActive(false);
                    _closeButton[0].gameObject.SetActive(false);
                    break;
                case SuperboxManager.TypeSuperbox.Go:
                    _openButton.gameObject.SetActive(false);
                    _timerButton.gameObject.SetActive(false);
                    _goButton.gameObject.SetActive(true);
                    _freeButton.gameObject.SetActive(false);
                    _dublonButton.gameObject.SetActive(false);
                    break;
                case SuperboxManager.TypeSuperbox.Chest:
                    _goButton.gameObject.SetActive(false);
                    _freeButton.gameObject.SetActive(false);
                    _openButton.gameObject.SetActive(true);
                    _timerButton.gameObject.SetActive(false);
                    _dublonButton.gameObject.SetActive(false);
                    break;
                default:
                    _goButton.gameObject.SetActive(false);
                    _freeButton.gameObject.SetActive(false);
                    _dublonButton.gameObject.SetActive(true);
                    _openButton.gameObject.SetActive(show);
                    _timerButton.gameObject.SetActive(!show);
                    if (!show)
                    {
                        // The child Text lookup runs only the first time the timer is shown.
                        if (_timerText == null)
                            _timerText = _timerButton.GetComponentInChildren<Text>();
                        _timerText.text = timer;
                    }
                    break;
            }
        }

        #endregion

        #region IUnlistener

        /// <summary>
        /// Mirrors Listen, clearing every button that Listen wired.
        /// </summary>
        public override void Unlisten()
        {
            for (int i = 0; i < _closeButton.Length; i++)
            {
                _closeButton[i].Unlisten();
            }
            _openButton.Unlisten();
            _goButton.Unlisten();
            _freeButton.Unlisten();
            _dublonButton.Unlisten();
        }
        #endregion

        /// <summary>
        /// Fills only as many slots as both arrays allow: 5 items and 3 slots fill 3. Slots past
        /// the item count keep their previous contents. Each slot is set with 0 and false.
        /// </summary>
        public void Refresh(ModernShopView.Thing[] items)
        {
            int len = items.Length <= _slots.Length ? items.Length : _slots.Length;
            for (int i = 0; i < len; i++)
            {
                _slots[i].Set(items[i].Item, 0, false);
            }
        }

        /// <summary>
        /// Free and Go share the "SuperboxFree" header and the same icon; every other type uses the
        /// "Superbox" header and its own icon.
        /// </summary>
        public void SetWindowByType(SuperboxManager.TypeSuperbox type)
        {
            switch (type)
            {
                case SuperboxManager.TypeSuperbox.Free:
                    _headerText.text = _localization.Get("SuperboxFree", "Name", false).ToUpper();
                    UISupport.SetSprite(_icon, "gatchbox_03");
                    break;
                case SuperboxManager.TypeSuperbox.Go:
                    _headerText.text = _localization.Get("SuperboxFree", "Name", false).ToUpper();
                    UISupport.SetSprite(_icon, "gatchbox_03");
                    break;
                default:
                    _headerText.text = _localization.Get("Superbox", "Name", false).ToUpper();
                    UISupport.SetSprite(_icon, "gatchbox");
                    break;
            }
        }
    }
}
