/*
 * Mirrors a window hierarchy. Each WindowData wraps the IInteractableWindow on a transform. By
 * walking that transform's children it owns nested WindowData for child windows and ComponentData
 * for interactable components found below it but outside any nested window. Paths join window uids
 * with dots. Selection works through a per-window list of registered uids: SelectComponent picks
 * the first registered component that is active, and GetSelectedWindow descends through active
 * child windows. Refresh rebuilds the whole subtree and discards the registered uids.
 */
using System.Collections.Generic;
using System.Linq;
using InteractableInterface.Interfaces;
using UnityEngine;

namespace InteractableInterface.Models
{
	public class WindowData
	{
		/// <summary>
		/// WindowData.
		/// </summary>
		public IInteractableWindow Window;

		/// <summary>
		/// Example - <example>MainWindow.RPG.Step1</example>.
		/// </summary>
		public string WindowPath;
		
		/// <summary>
		/// Child windows keyed by their uid, which must be unique within one parent.
		/// </summary>
		private readonly Dictionary<string, WindowData> _windows = new Dictionary<string, WindowData>();
		private readonly List<ComponentData> _components = new List<ComponentData>();
		/// <summary>
		/// Registered uids in registration order; this order decides priority in SelectComponent.
		/// </summary>
		private readonly List<string> _componentsSelectedUid = new List<string>();

		private Transform _transform;

		private System.Action<string, string> _onPress;

		//----------------------------------------------------------------------------------------------------------//

		/// <summary>
		/// Create window manager.
		/// </summary>
		/// <param name="thisTransform">Window transform.</param>
		/// <param name="parentPath">Example - <example>MainWindow</example>.</param>
		/// <param name="onPress">Default call</param>
		public WindowData(Transform thisTransform, string parentPath, System.Action<string, string> onPress)
		{
			_transform = thisTransform;
			_onPress = onPress;
			Refresh(thisTransform, parentPath, onPress);
		}

		/// <summary>
		/// Rebuilds from the stored transform as a root, with no parent path.
		/// </summary>
		internal void Refresh()
		{
			Refresh(_transform, string.Empty, _onPress);
		}
		
		private void Refresh(Transform thisTransform, string parentPath, System.Action<string, string> onPress)
		{
			Clear();

			if (thisTransform == null)
			{
				return;
			}

			Window = thisTransform.GetComponent<IInteractableWindow>();

			// The transform must carry an IInteractableWindow. For example, parent "MainWindow"
			// and uid "RPG" give "MainWindow.RPG", while a root takes just its own uid.
			if (string.IsNullOrEmpty(parentPath))
			{
				WindowPath = Window.WindowUid;
			}
			else
			{
				WindowPath = parentPath + "." + Window.WindowUid;
			}

			FindAllChild(thisTransform, onPress);
		}

		private void FindAllChild(Transform transform, System.Action<string, string> onPress)
		{
			int count = transform.childCount;

			for (int i = 0; i < count; i++)
			{
				Transform child = transform.GetChild(i);
				IInteractableWindow window = child.GetComponent<IInteractableWindow>();

				// A child window becomes its own subtree and is not scanned further here, so its
				// components belong to it rather than to this window.
				if (window != null)
				{
					try
					{
						_windows.Add(window.WindowUid, new WindowData(child, WindowPath, onPress));
					}
					catch (System.Exception)
					{
						// Dictionary.Add throws on a duplicate key, and the error is rethrown with
						// both window uids in the message. Any exception from building the nested
						// subtree is wrapped the same way.
						throw new System.Exception(string.Format("[WindowData : {0}] Can't dublicate window with uid: '{1}'", Window.WindowUid, window.WindowUid));
					}
				}
				else
				{
					var icomponentList = child.GetComponents<IInteractableComponent>();

					if (icomponentList != null)
					{
						foreach (var icomponent in icomponentList)
						{
							// Each interactable component on the child becomes one entry. The
							// explicit cast throws if the child has a plain Transform rather than
							// a RectTransform.
							_components.Add(new ComponentData(icomponent, (RectTransform) child,  WindowPath, onPress));
						}
					}

					// Non-window children are searched recursively, so components at any depth
					// under plain objects belong to this window.
					FindAllChild(child, onPress);
				}
			}
		}
		
		/// <summary>
		/// Registers the same update callback on this window and, recursively, on each nested
		/// window; component press callbacks were already set during construction.
		/// </summary>
		public void Listen(System.Action onUpdate)
		{
			Window.Listen(onUpdate);

			foreach (KeyValuePair<string, WindowData> wPair in _windows)
			{
				wPair.Value.Listen(onUpdate);
			}
		}
		
		public void Unlisten()
		{
			if (Window != null)
			{
				Window.Unlisten();
			}

			foreach (KeyValuePair<string, WindowData> wPair in _windows)
			{
				wPair.Value.Unlisten();
			}
			
			foreach (ComponentData component in _components)
			{
				component.IComponent.Unlisten();
			}
		}
		
		public WindowData GetWindow(string uid)
		{
			if (_windows.ContainsKey(uid))
			{
				return _windows[uid];
			}

			return null;
		}

		public void AddSelectedComponent(string componentUid)
		{
			// Duplicates are ignored, so a uid appears at most once.
			if (_componentsSelectedUid.Contains(componentUid))
			{
				return;
			}
			
			_componentsSelectedUid.Add(componentUid);
		}

		public void RemoveSelectedComponent(string componentUid)
		{
			if (!_componentsSelectedUid.Contains(componentUid))
			{
				return;
			}
			
			_componentsSelectedUid.Remove(componentUid);
		}
		
		public ComponentData SelectComponent()
		{
			int count = _componentsSelectedUid.Count;

			for (int i = 0; i < count; i++)
			{
				string uid = _componentsSelectedUid[i];
				
				// A null or empty uid ends the search with null, even if later uids would match.
				if (string.IsNullOrEmpty(uid))
				{
					return null;
				}
				
				int count2 = _components.Count;
				
				for (int j = 0; j < count2; j++)
				{
					try
					{
						// For example, registered ["a", "b"] with "a" inactive and "b" active
						// returns b's data; an active match for an earlier uid wins over later
						// ones.
						if (_components[j].IComponent.ComponentUid == uid && (_components[j].Transform.gameObject.activeInHierarchy))
						{
							return _components[j];
						}
					}
					catch (System.Exception ex)
					{
						// An error while checking one component is logged, and that component is
						// skipped.
						Debug.Log("Null in [WindowData.SelectComponent] " + ex.Message);
					}
				}
			}

			return null;
		}
		
		internal List<Path> GetAllNeedSelect()
		{
			var ret = new List<Path>
			{
				new Path
				{
					// The list itself is shared, not copied, so later edits to this window's uids
					// show through the result.
					WindowPath = WindowPath,
					ComponentUids = _componentsSelectedUid
				}
			};

			foreach (var wPair in _windows.Values)
			{
				ret.AddRange(wPair.GetAllNeedSelect());
			}

			return ret;
		}
		
		public ComponentData GetSelectedComponent()
		{
			// Uses the IsSelected flag on the components and takes the last flagged one in scan
			// order, or null.
			return _components.LastOrDefault(f => f.IComponent.IsSelected);
		}
		
		public WindowData GetSelectedWindow()
		{
			var list = new List<WindowData>();

			foreach (WindowData window in _windows.Values)
			{
				// Inactive child windows are skipped together with their subtrees.
				if (!window.Window.IsActive)
				{
					continue;
				}
		
				WindowData selectedWindow = window.GetSelectedWindow();
				list.Add(selectedWindow != null ? selectedWindow : window);
			}
		
			if (list.Count > 0)
			{
				// Among the candidates in dictionary enumeration order, the last one whose
				// SelectComponent finds something wins, otherwise the last candidate. For example,
				// active children A and B where only A holds an active registered component yield
				// A's candidate.
				WindowData selectedWindowWithComponent = list.LastOrDefault(f => f.SelectComponent() != null);
				return selectedWindowWithComponent != null ? selectedWindowWithComponent : list[list.Count - 1];
			}
			
			return null;
		}
		
		private void Clear()
		{
			_windows.Clear();
			_components.Clear();
			_componentsSelectedUid.Clear();
		}

		/// <summary>
		/// Looks only at this window's own components, not at nested windows, and the first uid
		/// match wins.
		/// </summary>
		public RectTransform GetComponent(string componentUid)
		{
			int count2 = _components.Count;

			for (int j = 0; j < count2; j++)
			{
				ComponentData componentData = _components[j];

				if (componentData.IComponent.ComponentUid == componentUid)
				{
					return componentData.Transform;
				}
			}

			return null;
		}
	}
}
