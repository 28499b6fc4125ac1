/*
 * Privacy-update window with accept and more buttons. Listen binds one callback to each button and
 * Unlisten releases both; it registers no ListenClose callback.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView {
	public class UIPrivacyUpdateView : AbstractWindowPrefab {
		[SerializeField]
		private UISimpleButton _accept;
		[SerializeField]
		private UISimpleButton _more;

		public override void Unlisten () {
			_accept.Unlisten();
			_more.Unlisten();
		}
		
		public void Listen (Action onAccept, Action onMore) {
			_accept.Listen(onAccept);
			_more.Listen(onMore);
		}
	}
}
