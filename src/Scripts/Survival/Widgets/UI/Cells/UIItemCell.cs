/*
 * Displays one inventory cell. Set reads a Cell's thing to fill the icon, the optional background,
 * the amount text and the durability bar, and it hooks the cell's durability callback so the bar
 * keeps updating or the view clears itself. Clicks arrive through OnPointerClick and go to
 * OnClick, which fires the parameterless callback first and then the index callback with the index
 * given to Listen. Select and Deselect only track IsSelected here and leave visuals to subclasses.
 * Unlisten resets both callbacks to empty delegates rather than null, so OnClick can call them
 * without checks.
 */
using System;
using Acme.Helpers;
using Containers.Models;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using GameObjectHelpers = Acme.Helpers.GameObjectHelpers;

namespace Survival.Widgets
{
    public class UIItemCell : MonoBehaviour, IPointerClickHandler
    {

        [SerializeField] protected Image _icon;

        [SerializeField] protected Image _background;
        [SerializeField] private Slider _health;
        [SerializeField] private Image _bar;
        [SerializeField] protected Gradient _healthColor;
        [SerializeField] protected Text _amount;

        [SerializeField] private GameObject _weaponIcons;

        /// <summary>
        /// Index passed back to the int callback on click; only Listen(int, Action&lt;int&gt;) sets
        /// it.
        /// </summary>
        private int _index;

        [Inject] private global::Survival.Weapon.Models.WeaponModels _weapons;
        
        /// <summary>
        /// Both callbacks start as empty delegates and Listen appends with +=, so repeated Listen
        /// calls stack handlers until Unlisten replaces them.
        /// </summary>
        private Action<int> _onClickInt = a => { };
        private Action _onClick = () => { };

        protected bool IsSelected { get; private set; }

        public void Listen(int index, Action<int> onClick)
        {
            _index = index;
            _onClickInt += onClick;
        }

        public virtual void Listen(Action onClick)
        {
            _onClick += onClick;
        }

        public virtual void Unlisten()
        {
            _onClickInt = a => { };
            _onClick = () => { };
        }

        /// <summary>
        /// Hides the slider when durability is zero or below, and colors the bar by sampling the
        /// gradient at the same value.
        /// </summary>
        private void RefreshHealth(float durability)
        {
            _health.gameObject.SetActive(durability > 0);
            _health.value = durability;
            var colorRel = durability;
            _bar.color = _healthColor.Evaluate(colorRel);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }

        protected virtual void OnClick()
        {
            _onClick();
            _onClickInt(_index);
        }

        public virtual void Set(Cell cell)
        {
            var icon = cell.Thing.Icon;
            var backgroundIcon = cell.Thing.BackgroundIcon;
            // A quantity of 0 shows no number, e.g. 5 displays as "5" while 0 gives an empty
            // string.
            var amount = cell.Quantity != 0 ? cell.Quantity.ToString() : string.Empty;

            if (!string.IsNullOrEmpty(icon))
            {
                _icon.enabled = true;
                _icon.SetSprite(icon);
               
                // The background is changed only when the thing has one; with no background icon
                // it keeps whatever state it already had.
                if (!string.IsNullOrEmpty(backgroundIcon))
                {
                    _background.enabled = true;
                    _background.SetSprite(backgroundIcon);
                }

                // Every kind except Weapon hides the weapon icons and shows the quantity at font
                // size 22.
                switch (cell.Thing.Kind)
                {
                    case Things.Enums.ThingClass.None:
                        GameObjectHelpers.Deactivate(_weaponIcons);
                        _amount.text = amount;
                        _amount.fontSize = 22;
                        break;
                    case Things.Enums.ThingClass.Resource:
                        GameObjectHelpers.Deactivate(_weaponIcons);
                        _amount.text = amount;
                        _amount.fontSize = 22;
                        break;
                    case Things.Enums.ThingClass.Item:
                        GameObjectHelpers.Deactivate(_weaponIcons);
                        _amount.text = amount;
                        _amount.fontSize = 22;
                        break;
                    // Weapons show the weapon model's MaxDamage truncated to int at size 13
                    // instead of the quantity, e.g. 12.7 displays as 12; the model is looked up by
                    // the thing's uid.
                    case Things.Enums.ThingClass.Weapon:
                        GameObjectHelpers.Activate(_weaponIcons);
                        var weapon = _weapons.Get(cell.Thing.Uid.Uid);
                        _amount.text = ((int) weapon.MaxDamage).ToString();
                        _amount.fontSize = 13;
                        break;
                    case Things.Enums.ThingClass.Ammo:
                        GameObjectHelpers.Deactivate(_weaponIcons);
                        _amount.text = amount;
                        _amount.fontSize = 22;
                        break;
                    default:
                        GameObjectHelpers.Deactivate(_weaponIcons);
                        _amount.text = amount;
                        _amount.fontSize = 22;
                        break;
                }

                RefreshHealth(cell.DurabilityPercent);
                // The callback is assigned, replacing any earlier one, only for cells with
                // positive durability; it clears the view once durability drops to zero or below
                // and otherwise redraws the bar.
                if (cell.Durability > 0)
                {
                    cell.OnUpdateDurability = () =>
                    {
                        if (cell.Durability <= 0)
                        {
                            Clear();
                        }
                        else
                        {
                            RefreshHealth(cell.DurabilityPercent);
                        }
                    };
                }
            }
            else
            {
                // An empty icon is treated as an empty cell, so icon, health bar, amount and
                // weapon icons are hidden; the background is left as it was.
                _icon.enabled = false;
                GameObjectHelpers.Deactivate(_health);
                _amount.text = string.Empty;
                GameObjectHelpers.Deactivate(_weaponIcons);
            }
        }

        public virtual void Clear()
        {
            // Does nothing when health, icon or amount is unassigned, so in that case the
            // background and weapon icons also stay as they were.
            if (_health == null || _icon == null || _amount == null)
            {
                return;
            }

            GameObjectHelpers.Deactivate(_health);
            _icon.enabled = false;
            _background.enabled = false;
            _amount.text = string.Empty;
            GameObjectHelpers.Deactivate(_weaponIcons);
        }

        public virtual void Select()
        {
            IsSelected = true;
        }

        public virtual void Deselect()
        {
            IsSelected = false;
        }
    }
}
