/*
 * Drives the inventory info panel: two drag-and-drop container displays, one filled from an
 * equipment storage and one from a belt storage plus an extra drop cell, along with a player name
 * label, buttons and a rotation touchpad. A controller calls SetEquipment and SetBelt to build the
 * displays before Listen and Refresh. Listen, Refresh and the hint and sprite helpers all reach
 * into the displays' cells by index. Hints are added as components at runtime and then handed to
 * the injected Zenject container so their own [Inject] members get filled.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.UI;
using Things;
using Survival.Views.HintStatus;
using Zenject;
using Acme.Localization.Controllers;
using Acme.Helpers;

namespace Survival.Views.Panels
{
    public class UIInventoryInfoPanelNEW : AbstractPanel
    {
        [SerializeField]
        private Text _playerName;
        [SerializeField]
        private Slider _health;
        [SerializeField]
        private Text _healthAmount;

        [SerializeField]
        private UISimpleButton _backpack;
        [SerializeField]
        private UISimpleButton _change;
        [SerializeField]
        private UISimpleButton _nameButton;
        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private UIDragContainerDisplay _itemsRight;
        [SerializeField]
        private UIDragContainerDisplay _itemsLeft;
        [SerializeField]
        private UIDragContainerDisplay _belt;
        [SerializeField]
        private UITouchpad _rotateTouchpad;

        [SerializeField]
        private UIDragItemCell _playerDrop;


        [Inject]
        private DiContainer _di;

        public void SetEquipment(IStorage equipment)
        {
            _itemsRight.Initialize(equipment);
        }

        public void SetBelt(IStorage storage)
        {
            // The belt display is given one less than the storage length, and then _playerDrop is
            // appended as an extra cell. For a storage of length 5 the display gets 4, and the
            // drop cell follows them.
            _itemsLeft.Initialize(storage, storage.Length - 1);
            _itemsLeft.AddCell(_playerDrop);
        }

        public void Listen(
           Action<int, IStorage> onCell,
           Action<int, IStorage> onDrag,
           Action<int, IStorage> onBeltClick,
           Action<int, IStorage> onBeltDrag,

           Action onBackpack,
           Action onNameText,
           Action onNameButton,

           UIDragItem dragItem)
        {
            // The right display sends its events to the equipment callbacks and the left one to
            // the belt callbacks, and both get the same dragItem instance.
            _itemsRight.Listen(onCell, onDrag, dragItem);
            _itemsLeft.Listen(onBeltClick, onBeltDrag, dragItem);
            _backpack.Listen(onBackpack);
            // The bindings cross over: _nameButton invokes onNameText and _change invokes
            // onNameButton, so each field's name differs from its callback's.
            _nameButton.Listen(onNameText);
            _change.Listen(onNameButton);
            // Moves the backpack button's parent to the end of its sibling list, which in Unity UI
            // draws it above its siblings.
            this._backpack.transform.parent.transform.SetAsLastSibling();
        }

        public override void Unlisten()
        {
            // The base class unlistens first, then the three buttons set up in Listen drop their
            // callbacks.
            base.Unlisten();
            _backpack.Unlisten();
            _nameButton.Unlisten();
            _change.Unlisten();
        }

        public void Set(string playerName, int health, int maxHealth)
        {
            this._playerName.text = playerName;
        }

        public void Refresh()
        {
            _itemsRight.Refresh();
            _itemsLeft.Refresh();
        }

        public void SetHintOnRight(int index, string uid)
        {
            // Each call adds a new HintStatusComponent to the cell, placed 70 units to the left
            // and pointing left.
            var hint = _itemsRight.Cells[index].gameObject.AddComponent<HintStatusComponent>();
            hint.Set(uid, _itemsRight.Cells[index].transform, new Vector3(-70, 0, 0), HintStatusManager.HintDirection.Left);

            // Injection comes after AddComponent and Set. A component added at runtime is not
            // built by the container, so its [Inject] members are filled only by this call.
            _di.Inject(hint);
        }

        public void SetHintOnLeft(int index, string uid)
        {
            // Returns if the cell already carries a hint, so repeated calls for the same index
            // keep the first hint and its uid.
            if (_itemsLeft.Cells[index].GetComponent<HintStatusComponent>() != null)
                return;
            var hint = _itemsLeft.Cells[index].gameObject.AddComponent<HintStatusComponent>();
            // Mirrors the right-column hint with a +70 x offset and a rightward direction.
            hint.Set(uid, _itemsLeft.Cells[index].transform, new Vector3(70, 0, 0), HintStatusManager.HintDirection.Right);

            _di.Inject(hint);
        }

        public void SetSpriteRightColumn(int index, string sprite)
        {
            // Uses the same Cells indexing as the hint methods, so index 0 is the first cell of
            // the right display.
            _itemsRight.Cells[index].SetBackground(sprite);
        }

        public void SetSpriteLeftColumn(int index, string sprite)
        {
            _itemsLeft.Cells[index].SetBackground(sprite);
        }

        /// <summary>
        /// Gives the touchpad to the caller, which subscribes to it directly; the panel never wires
        /// it itself.
        /// </summary>
        public UITouchpad GetTouch()
        {
            return _rotateTouchpad;
        }
    }
}
