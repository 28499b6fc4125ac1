/*
 * Closes the map window whenever the shared pause signal reports unpausing. It subscribes in the
 * constructor and unsubscribes at Zenject late disposal.
 */
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.MapWindowView;
using Zenject;

namespace Survival.GlobalMap
{
	public class MapCloser : ILateDisposable
	{
		private readonly MapWindowManager _mapWindowManager;
		private readonly MapPanelManager _mapPanelManager;
		private readonly Acme.Gui.Signals.Pause _pause;

		public MapCloser
		(
			MapWindowManager mapWindowManager, 
			MapPanelManager mapPanelManager,
			Acme.Gui.Signals.Pause pause)
		{
			_mapWindowManager = mapWindowManager;
			_mapPanelManager = mapPanelManager;
			_pause = pause;
			_pause.Listen(OnPause);
		}

		private void OnPause(bool isPause)
		{
			// A pause is ignored; only the switch back to false closes the window.
			if (isPause) return;
			_mapWindowManager.OnClose();
		}

		public void LateDispose()
		{
			_pause.Unlisten(OnPause);
		}
	}
}
