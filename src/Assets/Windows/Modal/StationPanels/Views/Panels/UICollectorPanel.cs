/*
 * Collector station panel with an "Output" container and a row of video buttons that each open one
 * cell. _available records which slots have been passed to Deactivate. ShowButtonsOpenCells uses
 * it to choose, per slot, between the video button, a no-video marker and a no-internet marker.
 * OpenCraftWindow ignores the recipe and simply clears and shows every output cell.
 */
using System.ComponentModel;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets;
using UnityEngine;
using Things.Enums;
using Things.Models;
using Survival.Models;
using Survival.Widgets.UI.Cells_Controllers;
using Zenject;
using Survival.Widgets.UI.Button;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
	public class UICollectorPanel : UIStationAbstractPanel
	{
		[SerializeField] private UISimpleButton[] _videos;
		[SerializeField] private GameObject[] _noInternetMedium;
		[SerializeField] private GameObject[] _noVideo;

		/// <summary>
		/// Holds two entries, indexed in step with _videos, _noInternetMedium and _noVideo.
		/// </summary>
		private readonly bool[] _available = new bool[2];
		public bool[] Available => _available;
		public override void ContainerRegister()
		{
			_containers.Add("Output", new Container(_cellInputPrefab, _gridInput));
		}

		public void Listen(string headerLable, System.Action onCollect, System.Action onVideo,
			System.Action<int> onOpenCell, UIDragItem dragItem)
		{
			Listen(headerLable, onCollect, dragItem, onVideo);
			
			int index = 0;
			foreach (var button in _videos)
			{
				// A captured copy, so each button passes its own index to onOpenCell.
				int i = index;

				button.GetComponent<CanvasGroup>().alpha = 1;
				button.transform.localScale = new Vector3(1,1,1);
				button.Listen(() => { onOpenCell(i); });
				GameObjectHelpers.Activate(button);
				index++;
			}
		}

		private void OnEnable()
		{
			Debug.Log("[UICollectorPanel] <color=red>Active</color>");
		}

		public override void Unlisten()
		{
			Debug.Log("[UICollectorPanel] <color=red>Unlisten</color>");
			base.Unlisten();
			
			foreach (var button in _videos)
			{
				button.Unlisten();
			}
		}

		public void Deactivate(int index, bool instantly = false)
		{
			// Marks the slot so that ShowButtonsOpenCells shows nothing for it from then on.
			_available[index] = true;
			Deactivate(_videos[index], instantly);
		}

		public void ShowButtonsOpenCells(bool show, bool noInternet)
		{
			// Everything is hidden first, so at most one of the three objects shows per slot.
			for (int i = 0; i < _videos.Length; i++)
			{
				_videos[i].gameObject.SetActive(false);
				_noInternetMedium[i].gameObject.SetActive(false);
				_noVideo[i].gameObject.SetActive(false);
			}

			// For example, with _available {true, false}, show true and internet present, only
			// video button 1 appears; with show false, only no-video marker 1 appears.
			if (!noInternet)
			{
				for (int i = 0; i < _videos.Length; i++)
				{
					if (show)
					{
						_videos[i].gameObject.SetActive(!_available[i]);
					}
					else
					{
						_noVideo[i].gameObject.SetActive(!_available[i]);
					}
				}
			}
			else
			{
				for (int i = 0; i < _videos.Length; i++)
				{
					_noInternetMedium[i].gameObject.SetActive(!_available[i]);
				}
			}
		}

		public override void OpenCraftWindow(StationRecipe reciept)
		{
			Container container = GetConteiner("Output");

			for (int i = 0; i < container.Cells.Length; i++)
			{
				UIDragItemCell cell = container.Cells[i];
				cell.Clear();
				cell.gameObject.SetActive(true);
			}
		}
	}
}
