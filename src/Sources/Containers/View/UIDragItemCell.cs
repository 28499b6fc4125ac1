/*
 * Renders one container cell: the item icon, a quantity or weapon-damage label and a durability
 * bar, or a placeholder background icon when empty. It also turns pointer and drag events into
 * callbacks. Listen supplies the index, storage, shared drag preview, and click and drop
 * callbacks. Pointer down fires the click callback and begin drag fills the preview, which drag
 * then moves. End drag hides the preview and, when the pointer ends over another IEndDrag, calls
 * that target's EndDrag, so the drop callback reports the target's own index and storage. The
 * _active flag records whether the item icon is shown and gates Clear and begin drag.
 */
using System;
using Acme.Helpers;
using Containers;
using Containers.Models;
using DG.Tweening;
using InteractionObjects.LongUnlock;
using Survival.Weapon.Models;
using Survival.Widgets.UI.Button;
using Things.Enums;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

#pragma warning disable 649
namespace Survival.Widgets.UI.Cells_Controllers
{
    public class UIDragItemCell : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IPointerUpHandler, IEndDragHandler, IEndDrag
    {
        [SerializeField] private Image _select;
        [SerializeField] private Image _icon;
        [SerializeField] private Gradient _damageColor;
        [SerializeField] private Slider _health;
        [SerializeField] private Image _bar;
        [SerializeField] private Image _iconBacground;
        [SerializeField] private Text _label;
        [SerializeField] private Text _labelBackground;
        [SerializeField] private Animator _anim;
        [SerializeField] private GameObject _weaponIcons;
        /// <summary>
        /// Set null-checks this injected field; without it a weapon keeps its quantity label
        /// instead of damage.
        /// </summary>
        [Inject] private WeaponModels _weapons;
        private readonly int _animBlink = Animator.StringToHash("Blink");
        private readonly int _animAvailable = Animator.StringToHash("CellAvailable");
        /// <summary>
        /// Invoked on pointer down with this cell's index and storage; OnBeginDrag also requires it
        /// to be set.
        /// </summary>
        private Action<int, IStorage> _onClick;
        private float _size;
        /// <summary>
        /// Invoked by EndDrag, when a drag from some cell ends over this one.
        /// </summary>
        private Action<int, IStorage> _onDrag;
        private UIDragItem _dragItem;
        private int _index;
        private IStorage _storage;
        private Action _onBeginDrag;
        private Action<GameObject> _onEndDrag;
        /// <summary>
        /// True once Active shows the item icon. Clear and the two-argument SetBackground reset it
        /// to false, and Clear returns early while it is false.
        /// </summary>
        private bool _active;
        /// <summary>
        /// Set to true only by the two-argument SetBackground and never reset here. It makes Clear
        /// restore the placeholder background.
        /// </summary>
        private bool _isBackground;
        private Action _onSet;
        private bool _isAvailable;
        private Item _item;

        /// <summary>
        /// The health bar stays hidden until RefreshHealth sees durability above zero.
        /// </summary>
        private void Awake()
        {
            GameObjectHelpers.Deactivate(_health);
        }

        /// <summary>
        /// Applies the stored availability to the animator; before any Set it is false.
        /// </summary>
        private void Start()
        {
            SetAvailable();
        }

        public void Listen(int index, Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem, IStorage storage)
        {
            _onClick = onClick;
            _onDrag = onDrag;
            _dragItem = dragItem;
            _index = index;
            _storage = storage;
        }

        public void ListenSet(Action onSet)
        {
            _onSet = onSet;
        }

        /// <summary>
        /// A single value drives the slider, its visibility and the bar colour sampled from the
        /// gradient. A value of 0 or less hides the bar.
        /// </summary>
        private void RefreshHealth(float durability)
        {
            if (_health == null)
            {
                return;
            }

            _health.gameObject.SetActive(durability > 0);
            
            _health.value = durability;
            _bar.color = _damageColor.Evaluate(durability);
        }
        
        public void UnlistenSet()
        {
            _onSet = null;
        }

        private void SetAvailable()
        {
            if (_anim == null)
            {
                return;
            }
            
            _anim.SetBool(_animAvailable, _isAvailable);
        }
        
        public void SetBlink(bool cond)
        {
            _anim.SetBool(_animBlink, cond);
        }

        public void Unlisten()
        {
            _onClick = null;
            _onDrag = null;
        }
        
        public void ListenEndDrag(Action onBeginDrag, Action<GameObject> onEndDrag)
        {
            _onBeginDrag = onBeginDrag;
            _onEndDrag = onEndDrag;
        }
        
        public void UnlistenEndDrag()
        {
            _onBeginDrag = null;
            _onEndDrag = null;
        }
        
        /// <summary>
        /// A null thing or empty icon clears the cell. A quantity of 0 gives an empty label, and 5
        /// gives "5". The redraw block runs only when the sprite name or label differs. Because
        /// that check uses the quantity label, a weapon or clothing cell whose shown text differs
        /// passes it on every call.
        /// </summary>
        public void Set(Cell cell)
        {
            if (cell.Thing == null)
            {
                Clear();
                return;
            }

            _item = cell.Thing;

            string icon = cell.Thing.Icon;
            string label = cell.Quantity == 0 ? string.Empty : cell.Quantity + string.Empty;
            bool isAvailable = cell.IsAvailable;

            if (!string.IsNullOrEmpty(icon))
            {
                if (_icon.sprite == null || _icon.sprite.name != icon || _label.text != label)
                {
                    _icon.enabled = true;
                    Other.UISupport.UISupport.SetSprite(_icon, icon);
                    _label.enabled = true;
                    GameObjectHelpers.Deactivate(_weaponIcons);

                    // The default font size is 22. A weapon shows its max damage cast to int at
                    // size 13, so 12.7 becomes "12"; hat, cape, pants and boots show no label.
                    _label.fontSize = 22;
                    switch (cell.Thing.Kind)
                    {
                        case ThingClass.Weapon:
                        case ThingClass.LongrangedWeapon:
                        {
                            GameObjectHelpers.Activate(_weaponIcons);
                            if (_weapons != null)
                            {
                                WeaponModel weapon = _weapons.Get(cell.Thing.Uid.Uid);
                                label = ((int) weapon.MaxDamage).ToString();
                                _label.fontSize = 13;
                            }

                            break;
                        }
                        
                        case ThingClass.Hat:
                        case ThingClass.Cape:
                        case ThingClass.Pants:
                        case ThingClass.Boots:
                        {
                            label = string.Empty;
                            break;
                        }
                    }

                    _label.text = label;
                    _iconBacground.enabled = false;
                    _labelBackground.enabled = false;

                    // Fires only when the visuals were redrawn, not on every Set.
                    if (_onSet != null)
                    {
                        _onSet();
                    }
                }

                // Availability and health are refreshed on every Set, outside the redraw check.
                _isAvailable = isAvailable;
                
                SetAvailable();

                RefreshHealth(cell.DurabilityPercent);

                // Assigning the callback replaces any earlier one on the same cell. It refreshes
                // the bar as durability changes and clears this view once durability reaches zero.
                if (cell.Durability > 0)
                {
                    cell.OnUpdateDurability = new Action(() =>
                    {
                        RefreshHealth(cell.DurabilityPercent);
                        if (cell.Durability <= 0)
                        {
                            Clear();
                        }
                    });
                }

                Active();
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// Reports whether Set stored a thing; Clear resets this even when the cell was not active.
        /// </summary>
        public bool IsItem()
        {
            return _item != null;
        }

        /// <summary>
        /// Shows a placeholder icon and label in place of the item, hiding the item icon, label and
        /// health. It marks the cell inactive, so a later Set must call Active to show the item
        /// again. An empty icon does nothing.
        /// </summary>
        public void SetBackground(string icon, string label = "")
        {
            if (!string.IsNullOrEmpty(icon))
            {
                if (_iconBacground.sprite == null || _iconBacground.sprite.name != icon || _labelBackground.text != label)
                {
                    _iconBacground.enabled = true;
                    Other.UISupport.UISupport.SetSprite(_iconBacground, icon);
                    _labelBackground.enabled = true;
                    _labelBackground.text = label;
                    _icon.enabled = false;
                    GameObjectHelpers.Deactivate(_health);
                    _label.enabled = false;
                    _active = false;
                }

                _isBackground = true;
            }
        }

        /// <summary>
        /// Only the first call after a Clear or background swap changes anything.
        /// </summary>
        private void Active()
        {
            if (_active)
            {
                return;
            }

            _active = true;
            _icon.enabled = true;
            _label.enabled = true;
        }

        /// <summary>
        /// _item is nulled before the early return, so IsItem is false even for an inactive cell.
        /// When a placeholder was ever set, it is shown again after the item is hidden. Any
        /// exception is logged by its message and swallowed.
        /// </summary>
        public void Clear()
        {
            try
            {
                _item = null;
                
                if (!_active)
                {
                    return;
                }

                _active = false;
                _icon.enabled = false;
                GameObjectHelpers.Deactivate(_health);
                _label.enabled = false;
                GameObjectHelpers.Deactivate(_select);
                GameObjectHelpers.Deactivate(_weaponIcons);

                if (!_isBackground)
                {
                    return;
                }

                _iconBacground.enabled = true;
                _labelBackground.enabled = true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        /// <summary>
        /// Uses Unity's object bool check, so destroyed images count as missing too.
        /// </summary>
        public void ClearBackground()
        {
            if (!_iconBacground || ! _labelBackground)
            {
                return;
            }
            
            _iconBacground.enabled = false;
            _labelBackground.enabled = false;
        }
        
        /// <summary>
        /// Unlike the two-argument overload, it leaves the item icon, _active and _isBackground
        /// untouched. An empty icon hides the placeholder instead.
        /// </summary>
        public void SetBackground(string icon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                ClearBackground();
                return;
            }

            _iconBacground.enabled = true;
            _labelBackground.enabled = true;
            Other.UISupport.UISupport.SetSprite(_iconBacground, icon);
        }

        public void Select()
        {
            if (_select != null)
            {
                GameObjectHelpers.Activate(_select);
            }
        }

        public void Deselect()
        {
            if (_select != null)
            {
                GameObjectHelpers.Deactivate(_select);
            }
        }

        /// <summary>
        /// Despite its name, this only fires the click callback with the given index and storage.
        /// </summary>
        private void BeginDrag(int index)
        {
            if (_onClick != null)
            {
                _onClick(index, _storage);
            }
        }

        /// <summary>
        /// Runs on every press, before any drag starts: the click callback first, then the
        /// begin-drag action.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            BeginDrag(_index);
            
            if (_onBeginDrag != null)
            {
                _onBeginDrag();
            }
        }


		/// <summary>
		/// Needs an active cell with a click callback. The preview receives the icon's sprite name
		/// and label text and starts at the pointer.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!_active)
			{
				return;
			}

			if (_onClick == null)
			{
				return;
			}

			_dragItem.SetItem(_icon.sprite != null ? _icon.sprite.name : string.Empty, _label.text);
			_dragItem.transform.position = eventData.position;
		}

        /// <summary>
        /// Keeps the shared preview under the pointer while dragging.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (eventData == null)
            {
                return;
            }

            if (_dragItem == null)
            {
                return;
            }

            _dragItem.transform.position = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Called on the drop target by the source cell's OnEndDrag, so the drop callback reports
        /// this target's index and storage.
        /// </summary>
        public void EndDrag()
        {
            if (_onDrag != null)
            {
                _onDrag(_index, _storage);
            }
        }

        /// <summary>
        /// The preview is hidden before any target lookup, so it disappears even when nothing lies
        /// under the pointer. The lookup checks only the object directly under the pointer, not its
        /// parents. The source's end-drag action fires only when a target was found.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData == null)
            {
                return;
            }
            
            if (_dragItem != null)
            {
                _dragItem.Hide();
            }

            GameObject pointer = eventData.pointerEnter;

            if (pointer == null)
            {
                return;
            }
            
            IEndDrag target = pointer.GetComponent<IEndDrag>();
            if (target != null)
            {
                target.EndDrag();

                if (_onEndDrag != null)
                {
                    _onEndDrag(eventData.pointerEnter);
                }
            }
        }
    }
}
