/*
 * Fills a general item panel with title, two text lines, icon, background and stack count, and
 * chooses which action buttons appear. Buttons are wired once in Start. Init stores the make,
 * repair, equip and hide callbacks those buttons later run, and must be called again each time the
 * panel is reused. Removal and the stack count both read the selection manager's current
 * selection.
 */
using Acme.Helpers;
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
    public class ItemDescription : BaseDescription
    {
        [Inject] private SelectionManager _selectionManager;

        [SerializeField] private Text _title;
        [SerializeField] private Text _text1;
        [SerializeField] private Text _text2;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Text _count;
        [SerializeField] private UISimpleButton _buttonRemove;
        [SerializeField] private UISimpleButton _buttonFind;
        [SerializeField] private UISimpleButton _buttonClose;
        [SerializeField] private UISimpleButton _buttonOk;
        [SerializeField] private UISimpleButton _buttonMake;
        [SerializeField] private UISimpleButton _buttonRepair;
        [SerializeField] private UISimpleButton _buttonEquip;

        private Action _onHide;
        private Action _onMake;
        private Action _onRepair;
        private Action _onEquip;

        public override DescriptionType Type { get { return DescriptionType.Item; } }

        void Start()
        {
            // The Listen calls run in order, so one unassigned button leaves the later ones
            // unwired. Only a log line reports it.
            try
            {
                _buttonRemove.Listen(Remove);
                _buttonClose.Listen(Hide);
                _buttonFind.Listen(Find);
                _buttonOk.Listen(Hide);
                _buttonMake.Listen(Make);
                _buttonRepair.Listen(Repair);
                _buttonEquip.Listen(Equip);
            }
            catch (NullReferenceException)
            {
                Debug.LogErrorFormat("[{0}] some button on prefab '{1}' is null!", GetType(), name);
            }
        }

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
        /// The optional arguments are positional after target, so a caller passing onRepair must
        /// also fill onMake, onHide and moveable.
        /// </summary>
        public void Init(string title, string text1, string text2, string icon, string background,
            RectTransform target, bool canDrop = true, Action onMake = null, Action onHide = null, bool moveable = false, Action onRepair = null, Action onEquip = null)
        {
            _title.text = title;
            _text1.text = text1;
            _text2.text = text2;
            UISupport.SetSprite(_icon, icon);
            UISupport.SetSprite(_background, background);
            _onHide = onHide;

            _target = target.position;
            _moveable = moveable;

            // Remove replaces Ok only if the caller allows dropping and the selected item is
            // destructible. Otherwise Ok is shown.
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

            // Repair takes priority: with a repair callback outside sandbox mode, equip is hidden
            // even if onEquip was given.
            if (onRepair != null && Save.SaveGameManager.SandboxEnabled == false)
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

            // Make is offered only when a callback exists and sandbox mode is off.
            if (onMake != null && Save.SaveGameManager.SandboxEnabled == false)
            {
                _buttonMake.Activate();
                _onMake = onMake;
            }
            else
            {
                _buttonMake.Deactivate();
            }

            UpdateCount();
            Active();
        }

        private void UpdateCount()
        {
            var cell = _selectionManager.Selected;

            // An empty selection clears the count rather than showing zero.
            _count.text = cell != null ? cell.Quantity.ToString() : string.Empty;
        }

        public override void Hide()
        {
            base.Hide();
            if (_onHide == null)
                return;
            _onHide();
        }

        /// <summary>
        /// Each action method ignores clicks when its callback is null.
        /// </summary>
        private void Make()
        {
            if (_onMake == null)
                return;
            _onMake();
        }

        private void Repair()
        {
            if (_onRepair == null)
                return;
            _onRepair();
        }

        private void Equip()
        {
            if (_onEquip == null)
                return;
            _onEquip();
        }
    }
}
