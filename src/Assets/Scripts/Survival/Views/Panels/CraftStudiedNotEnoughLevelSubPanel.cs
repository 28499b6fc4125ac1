/*
 * Shows why a recipe is locked, either a level shortfall with an unlock cost and button or a
 * building that must be constructed first.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
	public class CraftStudiedNotEnoughLevelSubPanel : MonoBehaviour
	{
		[SerializeField]
		private Text _header;

		[SerializeField]
		private Text _description;

		[SerializeField]
		private Text _cost;

		[SerializeField]
		private UISimpleButton _unlockButton;

		public void Listen(Action onUnlock)
		{
			_unlockButton.Listen(onUnlock);
		}

		public void Unlisten()
		{
			_unlockButton
				.Unlisten();
		}

		public void Set(string text,
		                int cost)
		{
			_description.text = text;
			_cost.text = cost.ToString();
		}

		/// <summary>
		/// Hides the header and the unlock button, leaving only the text. Nothing in this class
		/// turns them back on.
		/// </summary>
		public void SetConstructionRequired(string text)
		{
			_description.text = text;
			_header.gameObject.SetActive(false);
			_unlockButton.gameObject.SetActive(false);
		}
	}
}
