/*
 * Shows a station's title, text, level, recipe list and icon anchored at the target. Close and Ok
 * both close it, and closing ends in the caller's hide callback.
 */
using Other.UISupport;
using Survival.Controllers;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Widgets.UI.Button;
using InteractableDescription.Enums;

namespace InteractableDescription.Views
{
    public class StationDescription : BaseDescription
    {
        [Inject] private SelectionManager _selectionManager;

        [SerializeField] private Text _title;
        [SerializeField] private Text _text;
        [SerializeField] private Text _level;
        [SerializeField] private Text _recipes;
        [SerializeField] private Image _icon;
        [SerializeField] private UISimpleButton _buttonClose;
        [SerializeField] private UISimpleButton _buttonOk;

        private Action _onHide;

        public override DescriptionType Type { get { return DescriptionType.Food; } }

        void Start()
        {
            _buttonClose.Listen(Hide);
            _buttonOk.Listen(Hide);
        }

        /// <summary>
        /// level and recipes are written as given, so callers supply finished text.
        /// </summary>
        public void Init(string title, string text, string icon, 
            string level, string recipes, RectTransform target, Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.text = text;
            _level.text = level;
            _recipes.text = recipes;
            UISupport.SetSprite(_icon, icon);
            _onHide = onHide;

            _target = target.position;
            _moveable = moveable;

            Active();
        }

        public override void Hide()
        {
            // The base hide runs first, and the callback is skipped when none was passed.
            base.Hide();
            if (_onHide == null)
                return;
            _onHide();
        }
    }
}
