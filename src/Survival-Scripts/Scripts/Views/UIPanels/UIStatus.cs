/*
 * Status indicator with a fill bar, current and max amount texts and an icon, shown and hidden
 * through an optional animator. Show activates the object and triggers Show. Hide only triggers
 * Hide, and the object goes inactive when OnAnimationDone is called. SetValue fills the bar and
 * picks either a compact layout or a detailed one that shows both numbers.
 */
using Survival.Views.HintStatus;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Survival.Views.UIPanels { 
    public class UIStatus : MonoBehaviour {
        [SerializeField] private string _uid;
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _currentAmount;
        [SerializeField] private Text _maxAmount;
        [SerializeField] private GameObject _poloska;
        [SerializeField] private Image _image;
        [SerializeField] private Image _icon;

        /// <summary>
        /// Visibility as last requested; Show and Hide return early when it already matches.
        /// </summary>
        private bool _isVisible = false;
        private HintStatusComponent _myHint;
        
        public string Uid {
            get { return _uid; }
        }

        private void OnEnable() {
            if (_animator != null) {
                // On each enable, the animator gets SetShow or SetHide from the stored state, and
                // the hint component in the children is cached for SetValue.
                _animator.SetTrigger(_isVisible ? "SetShow" : "SetHide");
            }

            _myHint = GetComponentInChildren<HintStatusComponent>();
        }

        public void Show() {
            if (_isVisible) {
                return;
            }
            gameObject.SetActive(true);
            _isVisible = true;
            if (_animator != null) {
                _animator.SetTrigger("Show");
            }
        }

        public void Hide() {
            if (_isVisible == false) {
                return;
            }
            _isVisible = false;
            if (_animator != null) {
                _animator.SetTrigger("Hide");
            }
        }

        public void OnAnimationDone() {
            gameObject.SetActive(false);
        }
        
        public void SetValue(float value, float max, bool isPlayerScreen)
        {
            // The fill is value over max, so 30 of 100 gives 0.3. On the player screen, the
            // detailed layout is used only while the cached hint reports IShowNow, and the compact
            // one otherwise. Off the player screen the layout is always detailed.
            _image.fillAmount = value / max;
    
            if (isPlayerScreen && _myHint != null && _myHint.IShowNow)
            {
                ShowStatusInBackpack(value, max);
            }
            else if (isPlayerScreen)
            {
                ShowStatusOnPlayerScreen(value, max);
            }
            else
            {
                ShowStatusInBackpack(value, max);
            }
        }

        private void ShowStatusOnPlayerScreen(float value, float max)
        {
            // The compact layout shows the current number only below half: 30 of 100 shows 30,
            // while 60 of 100 hides it. The max text and _poloska stay hidden and the icon is
            // shown.
            if (value / max < 0.5)
            {
                _currentAmount.gameObject.SetActive(true);
                _currentAmount.text = value.ToString();
            }
            else
            {
                _currentAmount.gameObject.SetActive(false);
            }

            _poloska.SetActive(false);
            _maxAmount.gameObject.SetActive(false);
            _icon.enabled = true;
        }

        /// <summary>
        /// The detailed layout shows both numbers and _poloska and hides the icon.
        /// </summary>
        private void ShowStatusInBackpack(float value, float max)
        {
            _currentAmount.text = value.ToString();
            _maxAmount.text = max.ToString();
            
            _currentAmount.gameObject.SetActive(true);
            _poloska.SetActive(true);
            _maxAmount.gameObject.SetActive(true);
            _icon.enabled = false;
        }
        
    }
}
