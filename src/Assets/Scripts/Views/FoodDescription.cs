/*
 * Fills a food panel with title, text, icon and effect rows, then shows it. In use mode it offers
 * Use and Remove, which act on the selection manager's current selection and then close the panel.
 * Otherwise only Ok is shown. Buttons are wired once in Start, and every close ends in the
 * caller's hide callback.
 */
using Other.UISupport;
using Survival.Controllers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Widgets.UI.Button;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Survival.Scales.DataBase;
using Things.Models;
using InteractableDescription.Enums;

namespace InteractableDescription.Views
{
    public class FoodDescription : BaseDescription
    {
        [Inject] private SelectionManager _selectionManager;
        [Inject] private LocalizationManager _localization;

        [SerializeField] private Text _title;
        [SerializeField] private Text _text;
        [SerializeField] private Image _icon;
        [SerializeField] private UISimpleButton _buttonClose;
        [SerializeField] private UISimpleButton _buttonOk;
        [SerializeField] private UISimpleButton _buttonUse;
        [SerializeField] private UISimpleButton _buttonRemove;

        [SerializeField] private Helpers.EffectInfoView[] _effectViews;

        private Action _onHide;

        public override DescriptionType Type { get { return DescriptionType.Food; } }

        void Start()
        {
            _buttonClose.Listen(Hide);
            _buttonOk.Listen(Hide);
            _buttonUse.Listen(Use);
            _buttonRemove.Listen(Remove);
        }

        /// <summary>
        /// Consumes the selected item, then closes the panel.
        /// </summary>
        private void Use()
        {
            _selectionManager.OnConsume();
            Hide();
        }

        private void Remove()
        {
            _selectionManager.OnRemove();
            Hide();
        }

        public void Init(string title, string text, string icon, RectTransform target,
            List<WindowView> effects, bool isForUse, Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.text = text;
            UISupport.SetSprite(_icon, icon);
            _onHide = onHide;

            _target = target.position;
            _moveable = moveable;

            // isForUse switches between the Use/Remove pair and the lone Ok button, so exactly one
            // of those two sets is visible.
            _buttonUse.gameObject.SetActive(isForUse);
            _buttonRemove.gameObject.SetActive(isForUse);
            _buttonOk.gameObject.SetActive(!isForUse);

            SetEffects(effects);
            
            Active();
        }

        private void SetEffects(List<WindowView> effects)
        {
            // Each effect slot is shown only when an effect exists at its index, and effects
            // beyond the slot count are ignored. effects must not be null.
            for (int i = 0; i < _effectViews.Length; i++)
            {
                _effectViews[i].gameObject.SetActive(i < effects.Count);
                if (i < effects.Count)
                {
                    _effectViews[i].Set(_localization.Get(effects[i].Localization), effects[i].Value, effects[i].Icon);
                }
            }
        }

        public override void Hide()
        {
            // The hide callback runs after the base hide. With none given, nothing further
            // happens.
            base.Hide();
            if (_onHide == null)
                return;
            _onHide();
        }
    }
}
