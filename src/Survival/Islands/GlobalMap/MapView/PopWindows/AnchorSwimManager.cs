/*
 * A popup that prepares and confirms a swim to one anchor. Open stores the anchor and shows its
 * localized name and description, its food and water cost against the current hunger and thirst,
 * and the trip time. Confirming checks both stats, subtracts the costs, starts the move and closes
 * the popup and the map panel. Separately, it listens for quest step starts and flashes the
 * confirm button when the new step is an anchor step.
 */
using Survival.Controllers;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using DefaultNamespace.Survival.StopTraining;
using Quests;
using Quests.Signals;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Islands.Data;
using Survival.Scales;
using UnityEngine;
using Survival.Scales.Interfaces;
using Survival.Models;

namespace Survival.GlobalMap.MapView.PopWindows
{
	public class AnchorSwimManager : AbstractWindowManager, IPopUp,IOpen<int>
	{
		
		private readonly AnchorSwimWindow _view;
		private readonly OnBack _onBack;
		private readonly LocalizationManager _localizationManager;
		private readonly GlobalMapManager _globalMapManager;
		private readonly MapPanelManager _mapWindowInterfaceManager;
		private readonly QuestSignals _questSignals;
		private readonly QuestsDatabase _quests;
		private readonly StopTrainingManager _stopTrainingManager;
		private readonly AnchorRequired _anchorRequired;
		private readonly PlayerStatus _playerStatus;
		private readonly ICharacteristicManager _characteristicsManager;

		/// <summary>
		/// Set by Open and read by the confirm click, so Open must come first.
		/// </summary>
		private int _anchor;

		public AnchorSwimManager(
			AnchorSwimWindow view,
			OnBack onBack,
			LocalizationManager localizationManager, GlobalMapManager globalMapManager,
			MapPanelManager mapWindowInterfaceManager, QuestSignals questSignals, QuestsDatabase quests, StopTrainingManager stopTrainingManager, AnchorRequired anchorRequired, ICharacteristicManager characteristicsManager, PlayerStatus playerStatus) : base(view)
		{
			_view = view;
			_onBack = onBack;
			_localizationManager = localizationManager;
			_globalMapManager = globalMapManager;
			_mapWindowInterfaceManager = mapWindowInterfaceManager;
			_questSignals = questSignals;
			_quests = quests;
			_stopTrainingManager = stopTrainingManager;
			_anchorRequired = anchorRequired;
			_playerStatus = playerStatus;
			_characteristicsManager = characteristicsManager;

			// Subscribed in the constructor, so the flash state is updated even while the popup is
			// closed.
			_questSignals.QuestStepStart.Listen(OnQuestStepStart);
		}

		public override void Listen()
		{
			_view.Listen(OnClose,()=>OnClick());
		}

		private void OnClose()
		{
			_onBack.Fire();
		}

		public void SetDescription(int anchor)
		{
			// A lookup result of "Exception" is treated as missing, and the name falls back to the
			// map window's anchor label followed by the number.
			var name = _localizationManager.Get("Region", anchor + ".Name") == "Exception" 
				? _localizationManager.Get("MapWindow","Anchor") +" "+ anchor
				: _localizationManager.Get("Region", anchor + ".Name");
			var description = _localizationManager.Get("Region", anchor + ".Description");

			_view.SetDescriptions(name, description);
		}

		void OnClick()
		{
			var requirement = _anchorRequired.GetRequirements(_anchor);
			// Both stats must cover their costs; if either falls short, the click does nothing and
			// nothing is subtracted.
			if (requirement.Food > _playerStatus.Hunger.Value || requirement.Water > _playerStatus.Thirst.Value)
			{
				return;
			}
			
			// One ChangesData is used twice: with the negated food cost for hunger, then with
			// Value set to the negated water cost for thirst.
			var data = new ChangesData(global::Survival.Scales.DataBase.EffectType.increment,0, -requirement.Food, string.Empty);
			_characteristicsManager.Change(_playerStatus.Hunger.Uid, data);
			data.Value = -requirement.Water;
			_characteristicsManager.Change(_playerStatus.Thirst.Uid, data);

			OnSwim();
		}

		private void OnSwim()
		{
			Debug.Log("swim to anchor!!!");
			// Starts the trip from the player's current anchor, then fires back and closes the map
			// panel.
			_globalMapManager.MoveToAnchor(_anchor);
			OnClose();
			_mapWindowInterfaceManager.Close();
		}

		public void Open(int anchor)
		{
			_anchor = anchor;
			SetDescription(anchor);
			var requirement = _anchorRequired.GetRequirements(anchor);
			// The current stat values go along so the view can compare them with the costs.
			_view.SetCost(requirement.Food,requirement.Water, _playerStatus.Hunger.Value, _playerStatus.Thirst.Value);
			_view.SetTime(_globalMapManager.GetAnchorTripTime(anchor));
		}

		private void OnQuestStepStart(string questName, int step)
		{
			// While training is stopped the button never flashes.
			if (_stopTrainingManager.IsStop)
			{
				_view.SetFlashButton(false);
				return;
			}
			
			var quest = _quests.Get(questName);
			// Checks for an unknown quest or an out-of-range step before indexing; only an
			// anchor-type step flashes the button.
			if (quest == null || quest.QuestTypes.Count == 0 || step >= quest.QuestTypes.Count || quest.QuestTypes[step].Type != Quest.Type.Anchor)
			{
				_view.SetFlashButton(false);
				return;
			}
			
			_view.SetFlashButton(true);
		}
	}
}
