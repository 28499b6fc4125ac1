/*
 * Displays one required-item slot of a lock storage and passes pointer input on to the owning
 * panel. Set shows the item's icon with a "quantity/stack size" count and hides the background
 * pair. SetBackground shows a background icon instead. Select and Deselect toggle the highlight,
 * and an Animator gets availability and blink flags. A pointer press reports the cell's index and
 * storage through the click callback. Dragging moves a shared UIDragItem, and on release the cell
 * under the pointer, if it implements IEndDrag, reports its own index and storage through its drag
 * callback, so the drop target rather than the source announces the drop.
 */
using System;
using Acme.Helpers;
using Containers.Models;
using Other.UISupport;
using Survival.Controllers;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace InteractionObjects.LongUnlock
{
    public class UICellForLock : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IPointerUpHandler, IEndDragHandler,
        IEndDrag
    {
        [SerializeField] private Image _highlight;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _iconBacground;
        [SerializeField] private Text _count;
        [SerializeField] private Text _countBackground;
        [SerializeField] private Animator _animator;

        private Action<int, Containers.IStorage> _onClick;
        private Action<int, Containers.IStorage> _onDrag;
        private Action _onBeginDrag;
        private Action<GameObject> _onEndDrag;
        private Action _onSet;

        private UIDragItem _dragItem;
        private int _index;
        private Containers.IStorage _storage;

        /// <summary>
        /// True while the item icon and count are shown. Clear and Active toggle it only when the
        /// state changes.
        /// </summary>
        private bool _active;
        /// <summary>
        /// Set once a background has been shown, so Clear brings the background back when the item
        /// is removed.
        /// </summary>
        private bool _isBackground;

        private bool _isAvailable;

        /// <summary>
        /// Parameter hashes are computed once per instance instead of hashing the names on each
        /// call.
        /// </summary>
        private readonly int _animBlink = Animator.StringToHash("Blink");
        private readonly int _animAvailable = Animator.StringToHash("CellAvailable");

        private void Start()
        {
            // Pushes the initial availability, which stays false until Set runs.
            SetAvailable();
        }

        public void Listen(int index, Action<int, Containers.IStorage> onClick, Action<int, Containers.IStorage> onDrag,
            UIDragItem dragItem, Containers.IStorage storage)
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

        public void UnlistenSet()
        {
            _onSet = null;
        }

        private void SetAvailable()
        {
            if (_animator == null) return;
            _animator.SetBool(_animAvailable, _isAvailable);
        }

        public void SetBlink(bool cond)
        {
            _animator.SetBool(_animBlink, cond);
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
        /// Does nothing without a thing, and an empty icon name clears the cell. Sprite, text and
        /// _onSet are touched only when the icon name or count text differs from what is shown, so
        /// repeated refreshes with unchanged data don't fire _onSet again. Availability and
        /// activation are applied on every call.
        /// </summary>
        public void Set(Cell cell)
        {
            if (cell.Thing == null) return;
            var icon = cell.Thing.Icon;
            var countText = GetCountText(cell);
            var condAvailable = cell.IsAvailable;

            if (string.IsNullOrEmpty(icon))
            {
                Clear();
                return;
            }
            
            if (_icon.sprite == null || _icon.sprite.name != icon || _count.text != countText)
            {
                _icon.enabled = true;
                _icon.SetSprite(icon);
                _count.enabled = true;
                _count.text = countText;
                _count.fontSize = 22;
                _iconBacground.enabled = false;
                _countBackground.enabled = false;
                _onSet?.Invoke();
            }

            _isAvailable = condAvailable;
            SetAvailable();
            Active();
        }

        /// <summary>
        /// Called with a label, this shows the background icon and label, hides the item and marks
        /// the cell inactive, so a later Set shows the item again through Active.
        /// </summary>
        public void SetBackground(string icon, string label = "")
        {
            if (string.IsNullOrEmpty(icon)) return;
            if (_iconBacground.sprite == null || _iconBacground.sprite.name != icon ||
                _countBackground.text != label)
            {
                _iconBacground.enabled = true;
                _iconBacground.SetSprite(icon);
                _countBackground.enabled = true;
                _countBackground.text = label;
                _icon.enabled = false;
                _count.enabled = false;
                _active = false;
            }

            _isBackground = true;
        }

        private void Active()
        {
            if (_active) return;
            _active = true;
            _icon.enabled = true;
            _count.enabled = true;
        }

        public void Clear()
        {
            // Only an active cell is cleared, so a second call returns at once.
            if (!_active) return;
            _active = false;
            _icon.enabled = false;
            _count.enabled = false;
            _highlight.Deactivate();
            if (!_isBackground) return;
            _iconBacground.enabled = true;
            _countBackground.enabled = true;
        }

        public void ClearBackground()
        {
            if (_iconBacground && _countBackground)
            {
                _iconBacground.enabled = false;
                _countBackground.enabled = false;
            }
        }

        /// <summary>
        /// A call with a single argument binds to this overload rather than the one with the
        /// optional label, so it shows or hides the background pair without changing _active or
        /// _isBackground.
        /// </summary>
        public void SetBackground(string icon)
        {
            if (string.IsNullOrEmpty(icon))
                ClearBackground();
            else
            {
                _iconBacground.enabled = true;
                _countBackground.enabled = true;
                _iconBacground.SetSprite(icon);
            }
        }

        public void Select()
        {
            if (_highlight != null)
                _highlight.Activate();
        }

        public void Deselect()
        {
            if (_highlight != null)
                _highlight.Deactivate();
        }

        private void BeginDrag(int index)
        {
            _onClick?.Invoke(index, _storage);
        }

        /// <summary>
        /// The click is reported on press, not on release, before any drag begins.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            BeginDrag(_index);
            _onBeginDrag?.Invoke();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Only a cell that shows an item and has listeners attached starts the drag visual.
            if (!_active) return;
            if (_onClick == null) return;
            _dragItem.SetItem(_icon.sprite != null ? _icon.sprite.name : string.Empty, _count.text);
            _dragItem.transform.position = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData == null) return;
            if (_dragItem == null) return;
            _dragItem.transform.position = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void EndDrag()
        {
            _onDrag?.Invoke(_index, _storage);
        }

        /// <summary>
        /// Hides the drag visual, then lets the IEndDrag component on the object under the pointer
        /// report the drop through its own EndDrag. _onEndDrag runs only when such a handler was
        /// found.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData == null) return;

            if (_dragItem != null)
                _dragItem.Hide();

            var target = eventData.pointerEnter;

            if (!target) return;
            var handler = target.GetComponent<IEndDrag>();
            if (handler != null)
            {
                handler.EndDrag();
                _onEndDrag?.Invoke(eventData.pointerEnter);
            }
        }

        /// <summary>
        /// A slot is done once its quantity reaches its stack size, for example 5/5 or 6/5.
        /// </summary>
        public static bool IsDone(Cell cell) => cell.Quantity >= cell.StackSize;

        private string InColor(string text, Color color)
        {
            var hex = ColorUtility.ToHtmlStringRGB(color);
            var result = $"<color=#{hex}>{text}</color>";
            return result;
        }

        /// <summary>
        /// Builds "quantity/stack size" and wraps the quantity in a red rich-text color tag until
        /// the slot is done. Quantity 3 of 5 gives &lt;color=#FF0000&gt;3&lt;/color&gt;/5, while 5
        /// of 5 gives 5/5.
        /// </summary>
        private string GetCountText(Containers.Models.Cell cell)
        {
            var quantity = cell.Quantity;
            var stackSize = cell.StackSize;

            var quantityText = quantity.ToString();
            if (!IsDone(cell))
                quantityText = InColor(quantityText, Color.red);

            quantityText = $"{quantityText}/{stackSize}";
            return quantityText;
        }
    }
}
