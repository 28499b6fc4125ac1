/*
 * At construction, creates one location through the factory and one marker instance for each
 * database entry, binding the marker to that location. Marker clicks from the view and LookAt
 * signals reach OnMarker, which fires ZoomIn with the matching location only while markers are
 * visible. Focus fires the signal regardless of visibility.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Helpers;
using Installers;
using UnityEngine;

namespace Survival.Map
{
	/// <summary>
    /// Менеджер маркеров (точек на карте).
    /// </summary>
	public class MarkerManager : IMap,IPanel
	{
		private readonly LocationsDb _dataBase;
		private readonly LocationsView _view;
		private readonly MapSignals.ZoomIn _zoomIn;
		private readonly MapSignals.LookAt _lookAt;
		private readonly LocationFactory _factory;

		private Camera _markerCamera;
		private bool _initialized;
		private object _panels;

		private readonly List<MarkerView> _markers = new List<MarkerView>();

		private List<ILocation> _locations = new List<ILocation>();
		private bool _isMarkerVisible = true;

		public MarkerManager(LocationsDb dataBase, LocationsView view, MapSignals.ZoomIn zoomIn, MapSignals.LookAt lookAt, LocationFactory factory)
		{
			_dataBase = dataBase;
			_view = view;
			_zoomIn = zoomIn;
			_lookAt = lookAt;
			_factory = factory;

			foreach (var item in _dataBase.Locations)
			{
				var location = _factory.Create(item.Uid);
				_locations.Add(location);
				// Each entry gets its own instance of the shared marker prefab.
				var markerPrefab = Object.Instantiate(_dataBase.MarkerPrefab);
				_markers.Add(markerPrefab);
				
				markerPrefab.Set(location);
				
				markerPrefab.Activate();
				
				markerPrefab.Show(true);

				markerPrefab.SetIcon(item.MarkerSprite);

				// The marker prefab needs a Canvas component. It renders with whatever camera is
				// main at construction time.
				markerPrefab.GetComponent<Canvas>().worldCamera = Camera.main;

				// Moved to the last sibling so it is drawn after its siblings.
				markerPrefab.transform.SetAsLastSibling();
			}
		}
		
		public string Uid => "Locations";
		public void Attach(Transform parent)
		{
			_view.Attach(parent);
		}

		public void Detach()
		{
			_view.Detach();
		}

		public void Listen()
		{
			_lookAt.Listen(OnMarker);
			_view.Listen(OnMarker,_markers);
		}

		public void Unlisten()
		{
			_lookAt.Unlisten(OnMarker);
			_view.Unlisten();

		}


		public void ShowMarkers(bool state)
		{
			_isMarkerVisible = state;
			_view.ShowMarkers(state);
		}
		
		private void OnMarker(string uid)
		{
			if (!_isMarkerVisible) return;
			
			// List.Find yields null when no location has this uid, and the signal then carries
			// null.
			_zoomIn.Fire(_locations.Find(f => f.Uid == uid));
		}

		public void Focus(string uid)
		{
			// Skips the visibility check, so MapManager can focus a location on Listen regardless
			// of marker state.
			_zoomIn.Fire(_locations.Find(f => f.Uid == uid));
		}
	}
}
