/*
 * Shows one effect as an icon with a fill slider. It drives its Animator with the On, ChangeUp,
 * ChangeDown and Off triggers.
 */
namespace Survival.Scales.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UiEffect : MonoBehaviour
    {
        [SerializeField] private string _uid;
        [SerializeField] private Image _icon;
        [SerializeField] private Slider _slider;
        [SerializeField] private Animator _animator;

        public string Uid
        {
            get => _uid;
            private set => _uid = value;
        }

        private void SetFill(float fill)
        {
            _slider.value = fill;
        }

        public void Initialize(string uid, Sprite icon, float fill)
        {
            Uid = uid;
            _icon.sprite = icon;
            _icon.enabled = true;
            SetFill(fill);

            _animator.SetTrigger("On");
        }

        public void Change(string uid, Sprite icon, float fill)
        {
            Uid = uid;
            _icon.sprite = icon;
            // The magnitudes are compared before SetFill overwrites the slider, so the trigger
            // reflects the old and new fill. Example: 0.4 to -0.6 counts as up.
            var changeUp = Mathf.Abs(fill) > Mathf.Abs(_slider.value);
            var trigger = changeUp ? "ChangeUp" : "ChangeDown";
            _animator.SetTrigger(trigger);
            SetFill(fill);
        }

        public void Off()
        {
            _animator.SetTrigger("Off");
        }
    }
}
