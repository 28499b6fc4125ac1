/*
 * Watches for special items being added. When the uid is "DublonStatic", it switches the screen to
 * the backpack state and opens the chest window. Initialize and LateDispose pair the subscription,
 * and _isListen makes repeated calls to either one do nothing.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using LoadLevelManager;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace DropContainers
{
	public class DublonChestOpenController : IInitializable, ILateDisposable
	{
		private readonly AddSpecialItem _addSpecialItem;
		private readonly Transitions _transitions;
		private readonly ScreenStateChange _stateChange;
		
		private bool _isListen;

		public DublonChestOpenController(AddSpecialItem addSpecialItem, ScreenStateChange stateChange,
		                                 Transitions transitions)
		{
			_addSpecialItem = addSpecialItem;
			_transitions = transitions;
			_stateChange = stateChange;
		}

		private void OpenDublonContainer(string uid)
		{
			if (uid == "DublonStatic")
			{
				// The backpack screen state is fired before the chest window's open signal.
				_stateChange.Fire(ScreenState.Backpack);
				_transitions.DublonChest.Fire();
			}
		}

		public void Initialize()
		{
			if (_isListen)
			{
				return;
			}

			_addSpecialItem.Listen(OpenDublonContainer);
			_isListen = true;
		}

		public void LateDispose()
		{
			if (!_isListen)
			{
				return;
			}

			// Unlisten is called only while the signal still has at least one listener.
			if (_addSpecialItem.NumListeners > 0)
			{
				_addSpecialItem.Unlisten(OpenDublonContainer);
			}

			_isListen = false;
		}
		
		public class Transitions
		{
			public readonly OpenSignal<DublonChestOpenManager> DublonChest;

			/// <summary>
			/// The chest window's open signal is resolved once, at construction, from
			/// WindowsController.
			/// </summary>
			public Transitions(WindowsController window)
			{
				DublonChest = window.Window<DublonChestOpenManager>();
			}
		}
	}
}
