/*
 * Shows a recipe that can be studied, with its study time and a study button whose press goes to
 * the caller.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Acme.Utils;

namespace Survival.Views.Panels
{
	public class CraftStudiedStudySubPanel : MonoBehaviour
	{
		[SerializeField]
		private Text _timer;

		[SerializeField]
		private UISimpleButton _study;

		public void Listen(Action onStudy)
		{
			_study.Listen(onStudy);
		}

		public void Unlisten()
		{
			_study
				.Unlisten();
		}

		public void Set(int timer)
		{
			_timer.text = TimeUtil.GetHMSFromSecons(timer);
		}
	}
}
