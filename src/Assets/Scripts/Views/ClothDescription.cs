/*
 * Fills a cloth item panel with title, text, icon, stack count and effect rows, then shows it.
 * Buttons are wired once in Start. Init then chooses which buttons are visible and stores the
 * callbacks they run, so Init must be called again each time the panel is reused. Removal and the
 * stack count both go through the selection manager's current selection, and every close ends in
 * the caller's hide callback.
 */
using Acme.Helpers;
using Other.UISupport;
using Survival.Controllers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Widgets.UI.Button;
using Acme.Localization.Controllers;
using Survival.Scales.DataBase;
using Save;
using InteractableDescription.Enums;

namespace InteractableDescription.Views
{
    public class ClothDescription : BaseDescription
    {
        [Inject] private SelectionManager _selectionManager;
        [Inject] private LocalizationManager _localization;

        [SerializeField] private Text _title;
        [SerializeField] private Text _text1;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _count;
        [SerializeField] private UISimpleButton _buttonRemove;
        [SerializeField] private UISimpleButton _buttonClose;
        [SerializeField] private UISimpleButton _buttonOk;
        [SerializeField] private UISimpleButton _buttonRepair;
        [SerializeField] private UISimpleButton _buttonEquip;

        [SerializeField] private Helpers.EffectInfoView[] _effectViews;

        private Action _onHide;
        private Action _onMake;
        private Action _onRepair;
        private Action _onEquip;

        public override DescriptionType Type { get { return DescriptionType.Cloth; } }

        void Start()
        {
            // The Listen calls run in order, so one unassigned button leaves every later button
            // unwired. The catch only logs the prefab name.
            try
            {
                _buttonRemove.Listen(Remove);
                _buttonOk.Listen(Hide);
                _buttonRepair.Listen(Repair);
                _buttonEquip.Listen(Equip);
                _buttonClose.Listen(Hide);
            }
            catch (NullReferenceException)
            {
                Debug.LogErrorFormat("[{0}] some button on prefab '{1}' is null!", GetType(), name);
            }
        }

        /// <summary>
        /// Removes the selected item through the selection manager, then closes the panel, which
        /// also fires the hide callback.
        /// </summary>
        private void Remove()
        {
            _selectionManager.OnRemove();
            Hide();
        }

        private void Find()
        {
            Debug.Log("<color=red>Метод Find еще не определен!");
        }

        /// <summary>
        /// Every call overwrites the texts, the anchor position and the hide callback. canDrop
        /// alone does not show Remove, because the selection must also be destructible.
        /// </summary>
        public void Init(string title, string text1, string icon,
            RectTransform target, List<WindowView> effects,
            bool canDrop = true, Action onHide = null, bool moveable = false, Action onRepair = null, Action onEquip = null)
        {
            _title.text = title;
            _text1.text = text1;
            UISupport.SetSprite(_icon, icon);
            _onHide = onHide;

            _target = target.position;
            _moveable = moveable;


            SetEffects(effects);

            if (canDrop && _selectionManager.IsSelectedDesctructable())
            {
                _buttonOk.Deactivate();
                _buttonRemove.Activate();
            }
            else
            {
                _buttonOk.Activate();
                _buttonRemove.Deactivate();
            }

            // Repair takes priority over equip. With a repair callback outside sandbox mode, equip
            // is hidden even if onEquip is given. Otherwise equip shows only for a non-null
            // onEquip, and repair is hidden.
            if (onRepair != null && SaveGameManager.SandboxEnabled == false)
            {
                _buttonRepair.Activate();
                _buttonEquip.Deactivate();
                _onRepair = onRepair;
            }
            else
            {
                _buttonEquip.gameObject.SetActive(onEquip != null);
                _onEquip = onEquip;
                _buttonRepair.Deactivate();
            }

            UpdateCount();
            Active();
        }

        private void SetEffects(List<WindowView> effects)
        {
            // Slots past the effect count are hidden, and effects past the slot count are dropped.
            // With 3 slots and 2 effects, slots 0 and 1 get localized text, value and icon, and
            // slot 2 is switched off. effects must not be null.
            for (int i = 0; i < _effectViews.Length; i++)
            {
                _effectViews[i].gameObject.SetActive(i < effects.Count);
                if (i < effects.Count)
                {
                    _effectViews[i].Set(_localization.Get(effects[i].Localization), effects[i].Value, effects[i].Icon);
                }
            }
        }

        private void UpdateCount()
        {
            var cell = _selectionManager.Selected;

            // With nothing selected the count text is cleared instead of showing a number.
            _count.text = cell != null ? cell.Quantity.ToString() : string.Empty;
        }

        public override void Hide()
        {
            // The base hide runs first, so the panel is already closed when the caller's callback
            // reacts.
            base.Hide();
            if (_onHide != null)
                _onHide();
        }

        private void Make()
        {
            if (_onMake != null)
            {
                _onMake();
            }
        }

        private void Repair()
        {
            if (_onRepair == null)
                return;
            _onRepair();
        }

        private void Equip()
        {
            if (_onEquip != null)
            {
                _onEquip();
            }
        }
    }
}
