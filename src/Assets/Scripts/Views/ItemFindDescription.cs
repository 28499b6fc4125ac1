/*
 * Shows an item-discovery panel with title, text, icon, background and an optional Make button,
 * then reparents itself under a HUD container. Init activates the panel before SetTransform moves
 * it, and every close ends in the caller's hide callback.
 */
using Acme.Helpers;
using Other.UISupport;
using Survival.Controllers;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Widgets.UI.Button;
using Acme.Gui;
using Survival.Views;
using Survival.GlobalMap.MapView.MapComplex;
using InteractableDescription.Enums;

namespace InteractableDescription.Views
{
    public class ItemFindDescription : BaseDescription
    {

        [SerializeField] private Text _title;
        [SerializeField] private Text _text;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        [SerializeField] private UISimpleButton _buttonClose;
        [SerializeField] private UISimpleButton _buttonOk;
        [SerializeField] private UISimpleButton _buttonMake;

        private Action _onHide;
        private Action _onMake;

        public override DescriptionType Type { get { return DescriptionType.ItemFind; } }

        void Start()
        {
            _buttonClose.Listen(Hide);
            _buttonOk.Listen(Hide);
            _buttonMake.Listen(Make);
        }

        /// <summary>
        /// The condition reads as (HUD controller and HUD panel) or world map. In that case the
        /// panel goes under the HUD controller if one exists. With only a map present, the parent
        /// is left unchanged. Otherwise it goes under the game interface, if one is found.
        /// </summary>
        protected override void SetTransform()
        {
            var uiGameController = FindObjectOfType<UIHudInterface>();
            var uiHudHod = FindObjectOfType<UIHudController>();
            var uiHudPanel = FindObjectOfType<HudPanelView>();
            var uiWorldMap = FindObjectOfType<MapComplexView>();

            if (uiHudHod && uiHudPanel || uiWorldMap)
            {
                if (uiHudHod)
                {
                    transform.SetParent(uiHudHod.transform);
                }
            }
            else if (uiGameController)
            {
                transform.SetParent(uiGameController.transform);
            }

            // Moving to the last sibling draws the panel above the rest of its parent's children.
            transform.SetAsLastSibling();
        }

        public void Init(string title, string text, string icon, string background,
            RectTransform target, Action onMake = null, Action onHide = null, bool moveable = false)
        {
            _title.text = title;
            _text.text = text;
            UISupport.SetSprite(_icon, icon);
            UISupport.SetSprite(_background, background);
            _onHide = onHide;

            _target = target.position;
            _moveable = moveable;

            // With no make callback the button is hidden.
            if (onMake != null)
            {
                _buttonMake.Activate();
                _onMake = onMake;
            }
            else
            {
                _buttonMake.Deactivate();
            }

            Active();
            SetTransform();
        }

        public override void Hide()
        {
            base.Hide();
            if (_onHide == null)
                return;
            _onHide();
        }

        private void Make()
        {
            if (_onMake == null)
                return;
            _onMake();
        }
    }
}
