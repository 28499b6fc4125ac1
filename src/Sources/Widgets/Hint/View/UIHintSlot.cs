/*
 * Plays a popup hint showing a gained amount with its icon.
 */
using Acme.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIHintSlot : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _text;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _outline;
        private readonly int _show = Animator.StringToHash("Show");

		/// <summary>
		/// The count is prefixed with a plus sign, so 5 shows "+5". Icon and outline use the same
		/// sprite. Each call re-fires the Show trigger.
		/// </summary>
		public void Show(int count, string icon)
		{
            _text.text = "+" + count;
            Other.UISupport.UISupport.SetSprite(_icon, icon);
            Other.UISupport.UISupport.SetSprite(_outline, icon);
            _animator.SetTrigger(_show);
		}
    }
}
