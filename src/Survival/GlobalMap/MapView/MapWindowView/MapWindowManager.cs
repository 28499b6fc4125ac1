/*
 * Drives the map window: Show pauses the game, hides the sun, opens the view and builds the map
 * for the player's current anchor, and OnClose undoes those steps. ShowInitial turns the trip from
 * GlobalMapManager into an anchor plus a fractional shift, moves the generator there and wires the
 * delegates stored by Listen into anchor, border and island buttons. While the window is open and
 * the player is swimming, Step keeps moving the map and rebuilds it once the swim ends.
 */
using System;
using System.Linq;
using Acme.Gui.Signals;
using Other;
using Spreadsheets.Stepables;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.Islands.Data;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView.MapWindowView
{
	/// <summary>
	/// Класс управляет окном, создает острова, закрывает окно
	/// </summary>
	public class MapWindowManager : IStepable
	{
		public MapWindowManager(MapWindowView view, Sun sun, MapIslandGenerator mapGenerator, Pause pause, 
			IslandsSystem islandsSystem,IslandPrefabs islandPrefabs, GlobalMapManager globalMapManager)
		{
			_view = view;
			_sun = sun;
			_mapGenerator = mapGenerator;
			_pause = pause;
			_islandsSystem = islandsSystem;
			_islandPrefabs = islandPrefabs;
			_globalMapManager = globalMapManager;
		}
		private readonly MapWindowView _view;
		private readonly Sun _sun;
		private readonly MapIslandGenerator _mapGenerator;
		private readonly Pause _pause;
		private readonly IslandsSystem _islandsSystem;
		private readonly IslandPrefabs _islandPrefabs;
		private readonly GlobalMapManager _globalMapManager;
		/// <summary>
		/// These delegates reach the generator only inside ShowInitial, so Listen has to run before
		/// Show for the current ones to be used.
		/// </summary>
		private Action<int> _onBorderClick;
		private Action<Index> _onIslandClick;
		private Action<int> _onAnchorClick;

		private bool _isWindowOpen;
		private bool _isSwimToAnchor;
		

		/// <summary>
		/// Открывает карту
		/// </summary>
		public void Show()
		{
			_pause.Fire(true);
			_sun.Show(false);
			_view.Show(true);
			ShowInitial();

			_isWindowOpen = true;
		}

		private void ShowInitial()
		{
			_mapGenerator.Show(true);
 
			TripModel anchorPosition = _globalMapManager.GetCurrentAnchor();
			int anchor = GetEndPlace(anchorPosition);
			float shift = GetShift(anchorPosition);

			var regions = _globalMapManager.GetOpenRegion();
			SetAnchorsVisible(regions);
			
			_mapGenerator.InstantMoveToAnchor(anchor, shift);
			var islands = _islandsSystem.GetIslandsFromAnchor(anchor);
			PlaceIndex placeIndex = _mapGenerator.MarkerForIsland(islands);
			
			bool isIsland = _globalMapManager.IsIslandVisited(placeIndex.Uid);
			_mapGenerator.MarkerMigOn(islands, isIsland );

			var availableAnchors = _globalMapManager.GetAvailableAnchors();
			
			_mapGenerator.Unlisten();


			// Anchor clicks are wired only when the raft is exactly on an anchor (shift 0);
			// mid-swim they are not wired.
			if (shift == 0f)
			{
				_mapGenerator.ListenAnchors(_onAnchorClick, availableAnchors);
			}
			CreateIslands(anchor, shift);
			
			// Border targets are the regions available to discover; oldRegions becomes the closed
			// regions minus those, and both lists go to the generator.
			var freeRegions = _globalMapManager.GetAvailableToDiscoverRegions();
			var resultList = freeRegions.ToList();
			var oldRegions = _globalMapManager.GetCloseRegion();
			foreach (int region in resultList)
			{
				oldRegions.Remove(region);
			}
			_mapGenerator.ListenAnchors(_onBorderClick, resultList);
			_mapGenerator.SetAnchorsForDiscover(resultList, oldRegions);

			Position position = _globalMapManager.GetPlayerState();
			_isSwimToAnchor = position == Position.ToAnchor;
		}



		/// <summary>
		/// Принимает делегаты, которые вызывают при нажатии на остров или переход в новый регион
		/// </summary>
		/// <param name="onBorderClick"></param>
		/// <param name="onIslandClick"></param>
		/// <param name="onAnchorClick"></param>
		public void Listen(Action<int> onBorderClick, Action<Index> onIslandClick, Action<int> onAnchorClick)
		{
			_onBorderClick = onBorderClick;
			_onIslandClick = onIslandClick;
			_onAnchorClick = onAnchorClick;
		}


		private bool IsOpen()
		{
			return _view.gameObject.activeInHierarchy;
		}

		public void OnClose()
		{
			if (!IsOpen())
			{
				return;
			}

			_isWindowOpen = false;
 
			_view.Show(false);
			_sun.Show(true);
			_pause.Fire(false);
			_mapGenerator.Show(false);
		}

		/// <summary>
		/// Что бы задать начальное положение островов, действует сразу, не для плавных переходов
		/// </summary>
		/// <param name="place"></param>
		/// <param name="shift"></param>
		private void CreateIslands(int place, float shift)
		{
			int maxIslands = _mapGenerator.GetMaxIslands();

			for (int i = 0; i < maxIslands; i++)
			{
				var index = new Index(i);
				
				ModelIsland model = _islandsSystem.GetModelIsland(index);
				
				Sprite sprite = _islandPrefabs.GetMapIcon(model.Type);
	
				if (sprite != null)
				{
					_mapGenerator.SetIslandSprite(i, sprite);
				}
				
				// The last argument is true only for islands of the current anchor, when the shift
				// is 0 and GlobalMapManager reports the island available.
				_mapGenerator.ListenIslandButtons(_onIslandClick, i, model.Island, model.Anchor == place && shift==0f && _globalMapManager.IsIslandAvailable(index));
			}
		}


		public void SetAnchorsVisible(System.Collections.Generic.List<int> visibleAnchors)
		{
			_mapGenerator.SetVisibleAnchors(visibleAnchors);
		}



		/// <summary>
		/// Takes the larger of Start and End, so Start 3, End 5 and Start 5, End 3 both give anchor
		/// 5.
		/// </summary>
		private int GetEndPlace(TripModel currentAnchor)
		{
			return currentAnchor.Start <= currentAnchor.End ? currentAnchor.End : currentAnchor.Start;
		}

		/// <summary>
		/// Start 3, End 5, Progress 0.4 gives 0.4; Start 5, End 3, Progress 0.4 gives 1 - 0.4 =
		/// 0.6. Start equal to End with Progress 1 gives 0, which ShowInitial treats as standing on
		/// the anchor.
		/// </summary>
		private float GetShift(TripModel currentAnchor)
		{
			return currentAnchor.Start >= currentAnchor.End ? 1f - currentAnchor.Progress : currentAnchor.Progress;
		}


		public bool IsPaused { get; private set; }


		public void Step()
		{
			if (!_isWindowOpen)
			{
				return;
				
			}
			
			
			if (!_isSwimToAnchor)
			{
				return;
			}

			TripModel anchorPosition = _globalMapManager.GetCurrentAnchor();
			int anchor = GetEndPlace(anchorPosition);
			float shift = GetShift(anchorPosition);

			if (shift != 0f)
			{
				_mapGenerator.InstantMoveToAnchor(anchor, shift);
			}

			Position position = _globalMapManager.GetPlayerState();
			_isSwimToAnchor = position == Position.ToAnchor;

			// Once the state leaves ToAnchor the map is rebuilt; ShowInitial then stores false in
			// _isSwimToAnchor, so the rebuild happens once.
			if (!_isSwimToAnchor)
			{
				ShowInitial();
			}


		}
	}
}
