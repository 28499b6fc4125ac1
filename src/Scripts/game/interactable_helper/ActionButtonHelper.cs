/*
 * Watches the build's current icon. When it switches between the action icon and anything else, it
 * sets the HUD and replace panel interactable to "Action" or empty and fires UpdateInterfaceTree.
 * Replace signals toggle IsPaused, which starts true: CraftBuilding clears it and ResetReplace
 * sets it.
 */
using System;
using Construct.Replace;
using Construct.Replace.Signals;
using Other;
using Spreadsheets.Stepables;
using Survival.Activities;
using Survival.Controllers;
using Survival.Windows.Panels;
using Zenject;
using InteractableInterface.Signals;
using Construct.Replace;

namespace InteractableInterface
{
	public class ActionButtonHelper: IStepable, ILateDisposable
	{
		private const string RightIcon		= "function_icon_01";
		private const string ActionInteractable	= "Action";

		private readonly ReplaceSignals			_replaceSignals;
		private readonly HudControlsManager		_hudControlsManager;
		private readonly ReplacePanelManager	_replacePanelManager;
		private readonly Build 					_build;
		private readonly UpdateInterfaceTree	_updateInterfaceTree;
		
		/// <summary>
		/// Starts null, so the first Step always differs and pushes the initial state.
		/// </summary>
		private string 	_prevInteractable;
		private bool	_isPause = true;

		public ActionButtonHelper(ReplaceSignals replaceSignals, HudControlsManager hudControlsManager, ReplacePanelManager replacePanelManager,
									UpdateInterfaceTree updateInterfaceTree, Build build)
		{
			_replaceSignals			= replaceSignals;
			_hudControlsManager		= hudControlsManager;
			_replacePanelManager 	= replacePanelManager;
			_updateInterfaceTree 	= updateInterfaceTree;
			_build 					= build;
			
			_replaceSignals.ResetReplace.Listen(OnReset);
			_replaceSignals.CraftBuilding.Listen(OnChoose);
		}

		public bool IsPaused => _isPause;

		public void Step() 
		{
			string newInteractble = _build.Icon == RightIcon ? ActionInteractable : string.Empty;            
			// The updates run only on a change, so the signal fires once per switch rather than on
			// every step.
			if (_prevInteractable == newInteractble) return;

			_hudControlsManager.SetInteractable(newInteractble);
			_replacePanelManager.SetInteractable(newInteractble);

			_updateInterfaceTree.Fire();		
			
			_prevInteractable = newInteractble;
		}

		public void LateDispose()
		{
			// Exceptions while unsubscribing are logged as errors instead of escaping disposal.
			try
			{
				_replaceSignals.CraftBuilding.Unlisten(OnChoose);
				_replaceSignals.ResetReplace.Unlisten(OnReset);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError($"[ActionButtonHelper] ReplaceSignals does not contain OnChoose or OnReset");
			}
		}

		private void OnChoose()	=> _isPause = false;
		private void OnReset()	=> _isPause = true;
	}
}
