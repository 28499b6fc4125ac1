/*
 * Recipe entry that also reflects availability and premium status. Set fills the icon and name,
 * chooses the lock, opacity, star and premium markers, and passes the item to whichever
 * description component sits on the same object. GetItem returns the stored item. A click reports
 * the index given to Listen and then hides the flash highlight.
 */
using System;
using Acme.Helpers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIRecipeUpgradableSlot : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] protected CanvasGroup _alpha;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _selection;
        [SerializeField] private Image _star;
        [SerializeField] private Image _premium;
        [SerializeField] private Text _name;
        [SerializeField] private Image _lock;
        [SerializeField] private Animator _textAnimator;

        [SerializeField] private InteractableInterface.StandartView.InteractableSelecter _selecter;

        private int _index;
        private Action<int> _onSelect;
        private Things.Models.Item _item;

        public void Set(string header, string icon, bool isAvailable, bool isPremiumRecipe, bool isPremiumEnable,
            Things.Models.Item item)
        {
            _item = item;
            _icon.SetSprite(icon);
            _name.text = header;
            // For premium recipes isAvailable is ignored: the lock is hidden, the slot is fully
            // opaque, and the star shows only while premium is not enabled.
            if (isPremiumRecipe == true)
            {
                _lock.Deactivate();
                _alpha.alpha = 1;
                _star.gameObject.SetActive(isPremiumEnable == false);

                _premium.Activate();
            }
            else
            {
                // Non-premium recipes show the lock and drop to half opacity when unavailable,
                // e.g. isAvailable false gives alpha 0.5.
                _lock.gameObject.SetActive(isAvailable == false);
                _alpha.alpha = isAvailable ? 1f : 0.5f;

                _star.Deactivate();
                _premium.Deactivate();
            }

            InitAdditionalComponents(item);
        }

        private void InitAdditionalComponents(Things.Models.Item item)
        {
            if(item == null) {
                return;
            }
            // A CraftObjectDescription takes precedence; ItemObjectDescription is looked up only
            // when it is absent, so at most one of them receives the item.
            var description = GetComponent<InteractableDescription.Views.CraftObjectDescription>();
            if(description != null) {
                description.SetItem(item);
            }
            InteractableDescription.Views.ItemObjectDescription description2 = null;
            if(description == null) {
                description2 = GetComponent<InteractableDescription.Views.ItemObjectDescription>();
            }
            if(description2 != null) {
                description2.SetItem(item);
            }
        }

        public Things.Models.Item GetItem() {
            return _item;
        }

        public void Listen(int index, Action<int> onSelect)
        {
            this._index = index;
            this._onSelect = onSelect;
        }

        /// <summary>
        /// anim is an Animator trigger id, such as a value from Animator.StringToHash.
        /// </summary>
        public void ShowText(int anim)
        {
            _textAnimator.SetTrigger(anim);
        }
        public void Flash(bool show)
        {
            // Without an assigned selecter the flash request is ignored.
            if (_selecter == null) {
                return;
            }
            _selecter.gameObject.SetActive(show);
        }
        public void Unlisten()
        {
            _onSelect = null;
        }

        public void Select()
        {
            _selection.Activate();
        }

        public void Deselect()
        {
            _selection.Deactivate();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The flash is hidden only when a listener handled the click; slots with no listener
            // keep it.
            if (_onSelect != null)
            {
                _onSelect(_index);
                Flash(false);
            }
        }
    }
}
