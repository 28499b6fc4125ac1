/*
 * Tracks which interactable UI component is the current selection inside a tree of nested windows
 * built from the view's hierarchy. It publishes that selection and the last click through two
 * named observables. Registration signals add or remove component uids under dot-separated window
 * paths; each pair goes to the matching WindowData and to a wait list keyed by the raw path
 * string. When a window reports a change, UpdateState descends to the deepest active window, picks
 * its first active registered component, and tells the view to move the highlight. The
 * UpdateInterfaceTree signal rebuilds the tree, and the UnloadLevel signal detaches the signal and
 * window listeners.
 */
using Survival.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace.Survival.StopTraining;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using Observer;
using Observer.Models;
using Quests;
using Survival.Views.UIView;
using Survival.Windows;
using UnityEngine;
using Zenject;


namespace InteractableInterface
{
	public class InteractableManager
	{
		/// <summary>
		/// Window paths are split on dots, for example "Main.RPG" becomes ["Main", "RPG"]; empty
		/// segments from ".." or a trailing dot are dropped.
		/// </summary>
		private readonly char[] _separator = { '.' };
		
		private WindowData _windows;
		
		private InteractableInterface.View.InteractableView _view;
		private ScreenState _state;

		private readonly InteractableInterface.Signals.UpdateInterfaceTree _updateTree;
		private readonly Survival.Signals.ScreenStateChange _screenStateChange;
		private readonly InteractableInterface.Signals.UnregisterInteractable _unregisterInteractable;
		private readonly InteractableInterface.Signals.RegisterInteractable _registerInteractable;
		private readonly LoadLevelManager.Signals.UnloadLevel _onUnLoadLevel;
		private readonly ObserverManager _observerManager;

		private readonly UIHudControlsPanel _hudControlsPanel;
		private readonly TutorialManager _tutorialManager;
		private readonly StopTrainingManager _stopTrainingManager;
		
		/// <summary>
		/// Path segments of the window that was deepest at the last UpdateState. They are used to
		/// find the previous selection, and PathEquals uses them to test whether a path is the
		/// window on screen.
		/// </summary>
		private readonly List<string> _windowsOpened = new List<string>();
		private readonly Observable<Select> _observableComponentSelect = new Observable<Select>("ComponentSelect", true);
		private readonly Observable<Select> _observableComponentClicked = new Observable<Select>("ComponentClicked", true);
		/// <summary>
		/// Registered uids per raw window path, kept apart from the window tree; a uid already
		/// listed under a path is not added twice.
		/// </summary>
		private readonly Dictionary<string, List<string>> _waitRegister = new Dictionary<string, List<string>>();

		//----------------------------------------------------------------------------------------------------------//

		public InteractableManager(ObserverManager observerManager, InteractableInterface.View.InteractableView view,
			InteractableInterface.Signals.UpdateInterfaceTree updateTree,
			InteractableInterface.Signals.UnregisterInteractable unregisterInteractable,
			InteractableInterface.Signals.RegisterInteractable registerInteractable, Survival.Signals.ScreenStateChange screenStateChange,
			LoadLevelManager.Signals.UnloadLevel onUnLoadLevel, TutorialManager tutorialManager,
			UIHudControlsPanel hudControlsPanel, StopTrainingManager stopTrainingManager)
		{
			_observerManager = observerManager;
			_view = view;
			_updateTree = updateTree;
			_unregisterInteractable = unregisterInteractable;
			_registerInteractable = registerInteractable;
			_onUnLoadLevel = onUnLoadLevel;
			_tutorialManager = tutorialManager;
			_stopTrainingManager = stopTrainingManager;
			_screenStateChange = screenStateChange;
			_hudControlsPanel = hudControlsPanel;
			
			_observerManager.RegisterObservable(ref _observableComponentSelect);
			_observerManager.RegisterObservable(ref _observableComponentClicked);
			
			Init();
		}
		
		/// <summary>
		/// Every assignment goes through SetValue on the observable registered with ObserverManager
		/// under "ComponentSelect".
		/// </summary>
		private Select _componentSelect
		{
			get { return _observableComponentSelect.Value; }
			set { _observableComponentSelect.SetValue(value); }
		}
		
		private Select _componentClicked
		{
			get { return _observableComponentClicked.Value; }
			set { _observableComponentClicked.SetValue(value); }
		}

		private void Init()
		{
			// The root window is the view's own transform with no parent path. Every component in
			// the tree reports clicks to OnPress, and every window reports changes to Update.
			_windows = new WindowData(_view.transform, string.Empty, OnPress);
			_windows.Listen(Update);

			foreach (KeyValuePair<string, List<string>> c in _waitRegister)
			{
				foreach (string componentId in c.Value)
				{
					AddComponent(c.Key, componentId);
				}
			}

			// Signals are hooked only after the tree exists, because their handlers walk _windows.
			Listen();
			
			Update();
		}

		private void Listen()
		{
			_updateTree.Listen(Refresh);
			_registerInteractable.Listen(AddSelectComponent);
			_unregisterInteractable.Listen(RemoveSelectComponent);
			_onUnLoadLevel.Listen(Dispose);
			_screenStateChange.Listen(UpdateState);
		}
		
		private void Dispose()
		{
			_view.Unlisten();
			_windows.Unlisten();
			
			_updateTree.Unlisten(Refresh);
			_registerInteractable.Unlisten(AddSelectComponent);
			_unregisterInteractable.Unlisten(RemoveSelectComponent);
			_onUnLoadLevel.Unlisten(Dispose);
			_screenStateChange.Unlisten(UpdateState);
		}
		
		private void Refresh()
		{
			// The selected uid lists are read before the rebuild, because Refresh clears the tree
			// and creates new child WindowData objects. The collected entries are then fed back
			// through AddSelectComponent. Listeners are detached from the old windows first and
			// attached to the new ones afterwards.
			var dataList = _windows.GetAllNeedSelect();
			_windows.Unlisten();
			_windows.Refresh();
			_windows.Listen(Update);
			
			foreach (Path register in dataList)
			{
				foreach (string compUid in register.ComponentUids)
				{
					AddSelectComponent(register.WindowPath, compUid);
				}
			}
			
			Update();
		}
		
		private void UpdateState(ScreenState state)
		{
			_state = state;
		}
		
		public void SetVisible(bool on)
		{
			_view.SetVisible(on);
		}

		/// <summary>
		/// Entry point for window change notifications; the recalculation itself is handed to the
		/// view as the UpdateState callback.
		/// </summary>
		public void Update()
		{
			_view.UpdateState(UpdateState);
		}

		private void OnPress(string path, string componentUid)
		{
			// Each click stores a new Select built from the window path and uid that the component
			// reported.
			_componentClicked = new Select { Path = path, ComponentUid = componentUid };
		}
		
		private void UpdateState()
		{
			try
			{
				ComponentData lastSelectComponent = null;

				// The previous selection is looked up in the window recorded last time, and the
				// record is then cleared so it can be rebuilt below.
				if (_windowsOpened.Count > 0)
				{
					WindowData window = GetWindow(_windowsOpened.ToArray());
					lastSelectComponent = window.GetSelectedComponent();
					_windowsOpened.Clear();
				}

				WindowData selectedWindow = _windows;

				// GetSelectedWindow replaces selectedWindow while an active child window exists,
				// and if none exists the root itself is the target. Each step appends that
				// window's path segments to _windowsOpened.
				while (GetSelectedWindow(ref selectedWindow))
				{
					string[] openedWindow = GetPath(selectedWindow.WindowPath);
					_windowsOpened.AddRange(openedWindow);
				}

				ComponentData selectedComponent = selectedWindow.SelectComponent();

				if (selectedComponent != null)
				{
					// The view is touched only when the chosen component differs from the
					// published one by path or uid, yet the observable is reassigned every time.
					if (_componentSelect.Path != selectedComponent.IComponent.Path ||
						_componentSelect.ComponentUid != selectedComponent.IComponent.ComponentUid)
					{
						if (lastSelectComponent != null)
						{
							Deselect(lastSelectComponent);
						}

						Select(selectedComponent);
					}

					_componentSelect = new Select(selectedComponent);
				}
				else
				{
					if (lastSelectComponent != null)
					{
						Deselect(lastSelectComponent);
					}

					// When no active registered component exists, the view receives null and the
					// published selection becomes the window path with an empty uid.
					Select(null);
					_componentSelect = new Select { Path = selectedWindow.WindowPath, ComponentUid = string.Empty };
				}
			}
			catch (Exception exception)
			{
				// Any exception during the recalculation is logged and swallowed, leaving the
				// state as far as it got.
				Debug.LogErrorFormat("[{0}] UpdateState exeption. {1}", GetType(), exception);
			}
		}
		
		private void Deselect(ComponentData component)
		{
			_view.Deselect(component);
		}
		
		/// <summary>
		/// While training is stopped, selection is suppressed entirely but Deselect still runs. The
		/// view also receives whether the HUD controls panel is active in the hierarchy, as its
		/// tutorial flag.
		/// </summary>
		private void Select(ComponentData component)
		{
			if (_stopTrainingManager.IsStop)
			{
				return;
			}
			
			var activeTutorial = _hudControlsPanel.gameObject.activeInHierarchy;
			_view.Select(component, activeTutorial);
		}
		
		/// <summary>
		/// The path must resolve to an existing window. The result is the RectTransform of the
		/// first component with that uid directly in that window, or null.
		/// </summary>
		public RectTransform GetComponentTransform(string windowsPath, string componentUid)
		{
			string[] path = windowsPath.Split(_separator, StringSplitOptions.RemoveEmptyEntries);
			WindowData window = GetWindow(path);
			return window.GetComponent(componentUid);
		}
		
		/// <summary>
		/// The pair goes to the live tree and also to the wait list, so it is recorded even when
		/// the path matches no window.
		/// </summary>
		public void AddSelectComponent(string windowsPath, string componentUid)
		{
			AddComponent(windowsPath, componentUid);
			AddToWaitList(windowsPath, componentUid);
		}
		
		/// <summary>
		/// Returns false without storing anything when the path resolves to no window.
		/// </summary>
		private bool AddComponent(string windowsPath, string componentUid)
		{
			string[] path = windowsPath.Split(_separator, StringSplitOptions.RemoveEmptyEntries);
			WindowData window = GetWindow(path);

			if (window != null)
			{
				window.AddSelectedComponent(componentUid);

				// Only the window currently on screen updates the view at once; for other windows
				// the uid is just stored until UpdateState picks it up.
				if (PathEquals(path))
				{
					ComponentData lastSelectComponent = window.GetSelectedComponent();
					ComponentData currentSelectComponent = window.SelectComponent();

					if (currentSelectComponent != null)
					{
						// The view is told to select only when the chosen component differs from
						// the last one flagged IsSelected, or when none is flagged.
						if (lastSelectComponent == null || lastSelectComponent.IComponent.ComponentUid != currentSelectComponent.IComponent.ComponentUid)
						{
							Select(currentSelectComponent);
						}
					}
				}

				return true;
			}

			return false;
		}
		

		public void RemoveSelectComponent(string windowsPath, string componentUid)
		{
			RemoveComponent(windowsPath, componentUid);
			RemoveAtWaitList(windowsPath, componentUid);
		}
		
		private bool RemoveComponent(string windowsPath, string componentUid)
		{
			string[] path = windowsPath.Split(_separator, StringSplitOptions.RemoveEmptyEntries);
			WindowData window = GetWindow(path);

			if (window == null)
			{
				return false;
			}

			// On the visible window the component currently flagged IsSelected is deselected in
			// the view before the uid is dropped, whether or not it is the one being removed.
			if (PathEquals(path))
			{
				ComponentData lastSelectComponent = window.GetSelectedComponent();

				if (lastSelectComponent != null)
				{
					Deselect(lastSelectComponent);
				}
			}

			window.RemoveSelectedComponent(componentUid);
			return true;
		}
		
		private void AddToWaitList(string windowPath, string componentUId)
		{
			if (_waitRegister.ContainsKey(windowPath))
			{
				if (!_waitRegister[windowPath].Contains(componentUId))
				{
					_waitRegister[windowPath].Add(componentUId);
				}
			}
			else
			{
				_waitRegister.Add(windowPath, new List<string> { componentUId });
			}
		}
		
		/// <summary>
		/// Removing an unknown path or uid does nothing, and an emptied list stays under its key.
		/// </summary>
		private void RemoveAtWaitList(string windowPath, string componentUId)
		{
			if (_waitRegister.ContainsKey(windowPath))
			{
				_waitRegister[windowPath].Remove(componentUId);
			}
		}
		
		/// <summary>
		/// Segments are resolved starting from the root's child windows, not the root itself. For
		/// example, ["RPG", "Step1"] looks up RPG under the root and Step1 under RPG. An empty
		/// array returns null.
		/// </summary>
		private WindowData GetWindow(string[] path)
		{
			WindowData window = null;
			int count = path.Length;

			for (int i = 0; i < count; i++)
			{
				if (window == null)
				{
					window = _windows.GetWindow(path[i]);
				}
				else
				{
					window = window.GetWindow(path[i]);
				}
			}

			return window;
		}
		
		/// <summary>
		/// Moves the ref argument to the window's deepest selected child and reports whether it
		/// moved.
		/// </summary>
		private bool GetSelectedWindow(ref WindowData window)
		{
			WindowData selectedWindow = window.GetSelectedWindow();

			if (selectedWindow != null)
			{
				window = selectedWindow;
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// True only when the path has the same segments, in the same order, as the window recorded
		/// by the last UpdateState.
		/// </summary>
		private bool PathEquals(string[] path)
		{
			if (path.Length != _windowsOpened.Count)
			{
				return false;
			}

			var anyNotEquals = _windowsOpened.Where((t, i) => path[i] != t).Any();
			return !anyNotEquals;
		}
		
		private string[] GetPath(string path)
		{
			return path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
		}
	}

	/// <summary>
	/// A pair used by Refresh: a window path and the selected uids stored for it.
	/// </summary>
	class Path
	{
		public string WindowPath;
		public List<string> ComponentUids;
	}
}
