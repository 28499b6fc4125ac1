/*
 * Handles the Die signal, to which the constructor subscribes. OnDie marks the saved player as
 * dead and records the cause. It sends analytics for deaths on an island and for zombie deaths,
 * clears effects, and saves characteristics and the game. It then closes windows, updates
 * statistics and the game-over score, and finally loads the GameOver scene.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Gui.Controllers;
using DefaultNamespace.Survival.GameOver;
using LoadLevelManager;
using Save;
using Save.Models;
using Statistics;
using Statistics.Signals;
using Survival.Signals;
using Adrvertise;
using Survival.Scales;
using Survival.Scales.Interfaces;

namespace Survival.Controllers
{
	public class DeathController
	{
		private readonly LevelManager _levelManager;
		private readonly Die _die;
		private readonly AnalyticsManager _analytics;
		private readonly SaveGameManager _save;
		private readonly StatisticsManager _statisticsManager;
		private readonly StatisticsInc _statisticsInc;
		private readonly AnalyticsRaft _analyticsRaft;
		private readonly MovementController _movementController;
		private readonly ScoreItemsForGameOver _scoreItemsForGameOver;
		private readonly WindowsController _windows;
		private readonly ICharacteristicManager _characteristicsManager;
		private readonly EffectsManager _effectsManager;

		public DeathController(
			LevelManager levelManager,
			Die die,
			AnalyticsManager analytics,
			SaveGameManager save,
			StatisticsManager statisticsManager,
			StatisticsInc statisticsInc,
			AnalyticsRaft analyticsRaft,
			MovementController movementController,
			ScoreItemsForGameOver scoreItemsForGameOver,
			WindowsController windows,
			ICharacteristicManager characteristicsManager, EffectsManager effectsManager)
		{
			_levelManager = levelManager;
			_die = die;
			_analytics = analytics;
			_save = save;
			_statisticsManager = statisticsManager;
			_statisticsInc = statisticsInc;
			_analyticsRaft = analyticsRaft;
			_movementController = movementController;
			_scoreItemsForGameOver = scoreItemsForGameOver;
			_windows = windows;
			// The subscription happens in the constructor, so OnDie is live as soon as the
			// container builds this controller.
			_die.Listen(OnDie);
			_characteristicsManager = characteristicsManager;
			_effectsManager = effectsManager;
		}

		private void OnDie(string kind)
		{
			var player = _save.GetPlayer();

			// The island check runs before any player fields change.
			if (_movementController.IsOnIsland())
			{
				_analyticsRaft.OnIslandDie();
			}

			player.IsDie = true;

			player.RespawnType = RespawnType.None;

			// The kind string from the signal becomes the stored cause of death. Only "Zombie"
			// also sends the fight-lost analytics event.
			player.Death = kind;

			if (player.Death == "Zombie")
			{
				_analytics.Event("fight.end", new Dictionary<string, object>
				{
					{"result", "lose"}
				});
			}
			
			// Effects are cleared before characteristics or the game are saved.
			_effectsManager.ClearAll();

			_characteristicsManager.Save();
			// Runs after IsDie, RespawnType and Death have been set on the player object fetched
			// above.
			_save.Save();
			_windows.CloseAllWindows();
			_statisticsInc.Fire("player.death");
			_statisticsManager.SaveGlobal();
			_scoreItemsForGameOver.ScoreQuantity();
			// The scene change comes last, after windows are closed and all saving and scoring
			// have run.
			_levelManager.LoadScene("GameOver");
		}
	}
}
