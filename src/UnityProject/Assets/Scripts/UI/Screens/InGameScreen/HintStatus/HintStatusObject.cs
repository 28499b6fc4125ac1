/*
 * One directional hint bubble: it sets the header and body texts and resizes its box height to fit
 * the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.HintStatus
{
	public class HintStatusObject : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _box;

		[SerializeField]
		private Text _header;

		[SerializeField]
		private Text _text;

		[SerializeField]
		private RectTransform _textRect;

		public void SetTexts(string header, string text)
		{
			_header.text = header;
			_text.text = text;
		}

		public void Resize()
		{
			Vector2 a;
			Rect rect = _box.rect;
			a = rect.size;
			float num = _textRect.rect.height - _textRect.anchoredPosition.y;
			// Keeps the width and sets the height to text height − anchored y + left offset. For
			// example, 120 − (−20) + 10 gives 150.
			a = new Vector2(y: num + _textRect.offsetMin.x, x: a.x);
			_box.sizeDelta = a;
		}

		public Animator GetAnimator()
		{
			return GetComponent<Animator>();
		}
	}
}
