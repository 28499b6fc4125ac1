/*
 * Runs a swim between two anchors on a game timer and persists it as a Trip under one key.
 * StartTrip starts the timer, saves the trip, puts the player in the ToAnchor state, destroys the
 * islands and fires StartSwim. When EndGameTimer reports that timer, EndTimer closes the trip and,
 * after optional shading, EndTrip advances world time, stands the player at the finish anchor and
 * fires EndSwim. GetCurrentProgress turns the timer value into the current leg and fraction for
 * the map.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Utils;
using Installers;
using Other;
using Statistics.Signals;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Islands.View;
using UnityEngine;

namespace Survival.GlobalMap
{
	/// <summary>
	/// Фиксирует текущий трип, если выключается таймер - то останавливает свой таймер и этот
	/// </summary>
	public class TripManager
	{
		private Trip _trip;

		private readonly IDataService _dataService;
		private readonly GameTimer _gameTimer;
		private readonly EndGameTimer _endGameTimer;
		private readonly AnchorsTrip _anchorsTrip;
		private readonly IslandsGenerator _islandsGenerator;
		private readonly PlayerPositionManager _playerPositionManager;
		private readonly AvailablePlacesManager _availablePlacesManager;
		private readonly StatisticsInc _statisticsInc;
		private readonly Islands.View.Shading _shading;
		private readonly WorldTimeManager _worldTime;
		private readonly GlobalMapSignals _signals;

		private readonly string SAVE_KEY = "Trip.Data";

		public TripManager(IDataService dataService, GameTimer gameTimer, EndGameTimer endGameTimer,
			AnchorsTrip anchorsTrip, IslandsGenerator islandsGenerator, PlayerPositionManager playerPositionManager,
			AvailablePlacesManager availablePlacesManager, StatisticsInc statisticsInc, GlobalMapSignals signals, Shading shading, WorldTimeManager worldTime)
		{
			_dataService = dataService;
			_gameTimer = gameTimer;
			_endGameTimer = endGameTimer;
			_anchorsTrip = anchorsTrip;
			_islandsGenerator = islandsGenerator;
			_playerPositionManager = playerPositionManager;
			_availablePlacesManager = availablePlacesManager;
			_statisticsInc = statisticsInc;
			_shading = shading;
			_worldTime = worldTime;

			_signals = signals;
			Load();

			_endGameTimer.Listen(EndTimer);
		}


		public void Save()
		{
			Debug.LogFormat("[{0}] Save {1}\n",GetType(), _trip);
			
			_dataService.SetObject(SAVE_KEY, _trip);
		}


		public void Load()
		{
			if (_dataService.Has(SAVE_KEY))
			{
				_trip = _dataService.GetObject<Trip>(SAVE_KEY);
			}
			else
			{
				Clear();
			}
		}

		public void Clear()
		{
			// A timer id of 0 marks no running trip; EndTimer and GetRemainingTime both treat it
			// that way.
			_trip = new Trip(0, 0, 0);
			Save();
		}

		
		public void AfterDie()
		{
			// Reloads the saved trip so the timer stopped is the persisted one.
			Load();
			
			_gameTimer.StopTimer(_trip.IdTimer);
			_trip.ResetTrip();
			Save();
		}


		public void StartTrip(int start, int finish)
		{
			int time = _anchorsTrip.GetTime(start, finish);

			int idTimer = _gameTimer.Start(time, false, false);

			_trip = new Trip(start, finish, idTimer);
			Save();
			_playerPositionManager.StartTrip();
			_islandsGenerator.DestroyAllIslands();
			_signals.StartSwim.Fire(start, finish);
		}

		private void EndTimer(int id)
		{
			int idTimer = _trip.IdTimer;

			// Ignores other timers and the no-trip id 0.
			if (idTimer == 0 || id != idTimer)
			{
				return;
			}

			_trip.IdTimer = 0;
			// With Start set to Finish and id 0, the saved trip describes arrival at the finish
			// anchor.
			_trip.Start = _trip.Finish;
			Save();

			if (_shading != null)
			{
				_shading.ShowShading(EndTrip, true);
			}
			else
			{
				EndTrip();
			}
		}

		private void EndTrip()
		{
			//завезем время на плавание, эх
			_worldTime.AddDay(0.05f);
			
			
			int anchor = _trip.Finish;

			_availablePlacesManager.VisitAnchor(anchor);
			_playerPositionManager.StandToAnchor(anchor);
			_statisticsInc.Fire("Anchor.Swim." + anchor);
			_signals.EndSwim.Fire(anchor);
		}

		public int GetRemainingTime()
		{
			if (_trip == null)
			{
				return 0;
			}

			int idTimer = _trip.IdTimer;

			if (idTimer == 0)
			{
				return 0;
			}

			return _gameTimer.GetRemainingTimeInInteger(idTimer);
		}

		public TripModel GetCurrentProgress()
		{
			float currentTime = _gameTimer.GetTimeInInteger(_trip.IdTimer);
			int start = _trip.Start;
			int end = _trip.Finish;

			// A timer value of 0 returns the whole trip with progress 1.
			if (currentTime == 0f)
			{
				return new TripModel(start, end, 1f);
			}

			var anchors = _anchorsTrip.GetTrace(start, end);

			var times = _anchorsTrip.GetTime(anchors);

	
			int index = -1;

			// Subtracts leg times until the value reaches zero or below; the final index is the
			// current leg. Legs [10, 20] with value 15: 15 - 10 = 5, then 5 - 20 = -15 at index 1,
			// so progress is -15 / 20 + 1 = 0.25 on the leg anchors[1] to anchors[2].
			while (currentTime > 0f)
			{
				index++;
				currentTime -= times[index];
			}

			float progress = (currentTime / times[index]) +1f;

			TripModel tripModel = new TripModel(anchors[index], anchors[index + 1], progress);
		
			return tripModel;
		}


		public void Boost()
		{
			int idTimer = _trip.IdTimer;
			_gameTimer.StopTimer(idTimer);
			// Finishes through the same path as a natural timer end; with id 0 EndTimer returns
			// without effect.
			EndTimer(idTimer);			
		}
	}

	public struct TripModel
	{
		public int Start;
		public int End;
		public float Progress;

		public TripModel(int start, int end, float progress)
		{
			Start = start;
			End = end;
			Progress = progress;
		}

		/// <summary>
		/// Describes standing at one anchor with progress 1.
		/// </summary>
		public TripModel(int one)
		{
			Start = one;
			End = one;
			Progress = 1f;
		}
	}
}
