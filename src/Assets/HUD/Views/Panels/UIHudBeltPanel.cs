/*
 * Shows the belt storage as a HUD strip and pairs each display cell with an
 * InteractableComponentBelt, so a cell can be pressed by index, by item uid or by item kind. Awake
 * builds one interactable per display cell. Initialize then hands in the storage, and Refresh
 * stamps each interactable with its cell's item uid, or its index when the cell is empty, before
 * firing the interface tree update. All three PressCellButton overloads end in the index form,
 * which clicks both the display cell and its interactable.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Containers;
using Containers.Models;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Weapon.Models;
using UnityEngine;
using Things.Enums;
using Things.Models;
using Survival.Widgets;
using Zenject;

namespace Survival.Views.Panels
{
	public class UIHudBeltPanel : AbstractPanel
	{
		[SerializeField] private UIContainerDisplay _belt;

		private IStorage _beltStorage = null;

		[Inject] private DiContainer _di;
		[Inject] private UpdateInterfaceTree _interfaceTree;
		[Inject] private readonly WeaponModels _weaponModels;

		/// <summary>
		/// Kept parallel to _belt._cells: entry i belongs to storage cell i, which
		/// RefreshInteractable relies on.
		/// </summary>
		private List<InteractableComponentBelt> _interactableList = new List<InteractableComponentBelt>();

		private void Awake()
		{
			gameObject.SetActive(false);

			int index = 0;
			foreach (var cell in _belt._cells)
			{
				var interactable = cell.gameObject.AddComponent<InteractableComponentBelt>();
				// While the storage is still unset, the null-conditional yields null, so the cell
				// is tagged with its index, such as "0", until Refresh runs.
				var lCell = _beltStorage?.Cells[index];
				interactable.SetComponentUid(lCell?.Thing == null ? index.ToString() : lCell.Thing.Uid.Uid);
				interactable.Listen(OnSelect);
				
				_di.Inject(interactable);
				_interactableList.Add(interactable);
				index++;
			}
		}
		
		private void OnSelect(string obj)
		{
			Debug.Log("UIHudBeltPanel.OnSelect==========>   " + gameObject.name);
			var element = _interactableList.FirstOrDefault(f => f.ComponentUid == obj);
			var selected = _beltStorage.Cells.FirstOrDefault(f => f.Selected);
			
			// The interactable is clicked again only when its uid equals the uid of the thing in
			// the storage's currently selected cell.
			if(selected != null && element != null && selected.Thing != null)
			{
				if(selected.Thing.Uid.Uid == element.ComponentUid)
					element.OnPointerClick(null);
			}
		}

		public void Listen(System.Action<int> onBelt) => _belt.Listen(onBelt);

		public override void Unlisten()
		{
			_belt.Unlisten();
		}

		public void Initialize(IStorage beltStorage)
		{
			Debug.Log("UIHudBeltPanel.Initialize==========>   " + gameObject.name);
			_beltStorage = beltStorage;
			_belt.Initialize(beltStorage);
		}

		public void OnHideBeltBar(bool state)
		{
			Debug.Log("UIHudBeltPanel.OnHideBeltBar==========>   " + gameObject.name);
			gameObject.SetActive(!state);
		}

		public void Refresh()
		{
			Debug.Log("UIHudBeltPanel.Refresh==========>   " + gameObject.name);
			_belt.Refresh();
			RefreshInteractable();
		}

		private void RefreshInteractable()
		{
			int index = 0;
			foreach (var element in _interactableList)
			{
				// Requires the storage to have at least as many cells as there are interactables.
				var cell = _beltStorage.Cells[index];
				element.SetComponentUid(cell.Thing == null ? index.ToString() : cell.Thing.Uid.Uid);
				index++;
			}
			_interfaceTree.Fire();
		}

		public void PressCellButton(int index)
		{
			Debug.Log("UIHudBeltPanel.PressCellButton1==========>   " + gameObject.name);
			try
			{
				// The display cell is clicked first, then its interactable; a
				// NullReferenceException from either, such as a cell without the component, is
				// logged instead of thrown.
				_belt._cells[index].OnPointerClick(null);
				_belt._cells[index].GetComponent<InteractableComponentBelt>().OnPointerClick(null);
			}
			catch (System.NullReferenceException e)
			{
				Debug.LogError(e.Message);
			}
		}

		public bool PressCellButton(string itemUid)
		{
			Debug.Log("UIHudBeltPanel.PressCellButton2==========>   " + gameObject.name);
			int index = -1;
			// The first cell whose thing uid matches wins; when none matches, false is returned
			// and nothing is clicked.
			for (int i = 0; i < _beltStorage.Length; i++)
			{
				if (_beltStorage.Cells[i].Thing != null)
				{
					if (_beltStorage.Cells[i].Thing.Uid.Uid == itemUid)
					{
						index = i;
						break;
					}
				}
			}

			if (index == -1)
			{
				return false;
			}
			PressCellButton(index);

			return true;
		}

		private static bool IsWeapon(Cell cell)
		{
			return
				cell != null &&
				cell.Thing != null &&
				cell.Thing.Kind == ThingClass.Weapon;
		}

		public WeaponModel PressCellWeapon()
		{
			// Returns null unless the selected cell holds a Weapon thing; the model is looked up
			// by that thing's uid.
			if (IsWeapon(_beltStorage.Selected))
			{
				return _weaponModels.Get(_beltStorage.Selected.Thing.Uid.Uid);
			}
			return null;
		}

		public bool PressCellButton(ThingClass type)
		{
			Debug.Log("UIHudBeltPanel.PressCellButton3==========>   " + gameObject.name);
			// Nothing selected, or a selection that already holds this kind, counts as success
			// without any click.
			if (_beltStorage.Selected == null || _beltStorage.Selected.Thing?.Kind == type)
			{
				return true;
			}

			int index = -1;
			// Otherwise the first cell holding that kind is pressed; for example, with cell 1
			// selected and a Weapon in cell 3, asking for Weapon clicks cell 3.
			for (int i = 0; i < _beltStorage.Length; i++)
			{
				if (_beltStorage.Cells[i].Thing != null && _beltStorage.Cells[i].Thing.Kind == type)
				{
					index = i;
					break;
				}
			}

			if (index == -1)
			{
				return false;
			}

			PressCellButton(index);

			return true;
		}
	}
}
