/*
 * Panel window that attaches panels under its own transform and calls one listener after the frame
 * following Start.
 */
using System;
using System.Collections;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Views
{
	public class HudPanelView : AbstractPanelWindowPrefab
	{
		private Action _onInitialized;

		/// <summary>
		/// Replaces any earlier listener, and must be set before OnInitialize reaches its callback.
		/// </summary>
		public void Listen(Action onInitialized)
		{
			_onInitialized = onInitialized;
		}

		public override void Unlisten()
		{
		}

		public override void Attach(IPanel panel)
		{
			panel.Attach(base.transform);
		}

		public override void Detach(IPanel panel)
		{
			panel.Detach();
		}

		private void Start()
		{
			StartCoroutine(OnInitialize());
		}

		private IEnumerator OnInitialize()
		{
			// Waits one frame and then until the end of the next frame, so that the layout has
			// been built before the listener runs.
			yield return 0;
			yield return new WaitForEndOfFrame();
			_onInitialized();
		}
	}
}
