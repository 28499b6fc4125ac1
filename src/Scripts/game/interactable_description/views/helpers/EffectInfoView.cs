/*
 * Row showing one effect as a description, a value and an icon sprite.
 */
using UnityEngine;
using UnityEngine.UI;


using Other.UISupport;

namespace InteractableDescription.Views.Helpers
{
	public class EffectInfoView : MonoBehaviour
	{
		[SerializeField] private Text _descrText = default;
		[SerializeField] private Text _valueText = default;
		[SerializeField] private Image _icon	 = default;

		public void Set(string descr, string value, string image)
		{
			_descrText.text = descr;
			_valueText.text = value;
			_icon.SetSprite(image);
		}
		/// <summary>
		/// Value-and-icon overload. The description text keeps whatever it held before.
		/// </summary>
		public void Set(string value, string image)
		{	
			_valueText.text = value;
			_icon.SetSprite(image);
		}
	}
}
