/*
 * Row for one quest step: a toggle shows whether the step is done, and a text shows its wording.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace InteractableDescription.Views.Helpers
{
	public class QuestStep : MonoBehaviour
	{
		[SerializeField] private Toggle 	_toggle = default;
		[SerializeField] private TMP_Text	_text   = default;

		public void Set(string text, bool done)
		{
			_toggle.isOn 	= done;
			_text.text 		= text;
		}
	}
}
