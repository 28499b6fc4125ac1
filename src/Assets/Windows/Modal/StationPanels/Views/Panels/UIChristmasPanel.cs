/*
 * Christmas station panel that switches between a gift-making view and a gift-taking view. Listen
 * wires the base panel without a video callback, then the close button, the video buttons, and two
 * gift cells bound to slots 0 and 1 of the given storage. OpenCraftWindow shows the making view,
 * while OpenTakeGiftsWindow fills the taking view from the first two cells and the coin amount.
 */
using Acme.Helpers;
using UnityEngine;
using Things.Enums;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Zenject;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
	public class UIChristmasPanel : UIStationAbstractPanel
	{
		[SerializeField, Header("----- Station Component -----")] private GameObject _makeGiftsPanel;
		[SerializeField] private GameObject _takeGiftsPanel;
		[SerializeField, Header("----- Cells Setting -----")] private UIDragItemCell _freeGift;
		[SerializeField] private UIDragItemCell _videoGift;
		[SerializeField, Header("----- Other Setting ------")] private UISimpleButton _takeGiftsAndClose;
		[SerializeField] private UISimpleButton[] _videoButtons;
		[SerializeField] private Text _dublonsCount;

		[Inject] private DiContainer _container;

		public void Listen(string headerLable, System.Action onCollect, System.Action onTakeGiftsAndClose,
			System.Action<int> onOpenCell, UIDragItem dragItem, Containers.IStorage storage)
		{
			Listen(headerLable, onCollect, dragItem, null);

			_takeGiftsAndClose.Listen(onTakeGiftsAndClose);
			SetButtonsEnable(onOpenCell);

			_freeGift.Listen(0, null, null, dragItem, storage);
			_videoGift.Listen(1, null, null, dragItem, storage);
		}

		private void SetButtonsEnable(System.Action<int> onOpenCell)
		{
			int index = 0;
			foreach (var button in _videoButtons)
			{
				// Copies the loop index so that each lambda reports its own button; for example,
				// the third button calls onOpenCell(2).
				int i = index;

				// Alpha and scale are reset to full before each button is reactivated.
				button.GetComponent<CanvasGroup>().alpha = 1;
				button.transform.localScale = new Vector3(1,1,1);
				button.Listen(() => { onOpenCell(i); });
				GameObjectHelpers.Activate(button);
				index++;
			}
		}

		public override void ContainerRegister()
		{
			base.ContainerRegister();
			// Registered after the base containers, with no prefab or grid.
			_containers.Add("Output", new Container(null, null));
		}

		public override void Unlisten()
		{
			_takeGiftsAndClose.Unlisten();
			foreach (var button in _videoButtons)
			{
				button.Unlisten();
			}

			_freeGift.Unlisten();
			_videoGift.Unlisten();

			// This panel's own listeners are released before the base panel's.
			base.Unlisten();
		}
		public override void OpenCraftWindow(StationRecipe reciept)
		{
			_makeGiftsPanel.SetActive(true);
			_takeGiftsPanel.SetActive(false);
			base.OpenCraftWindow(reciept);
		}
		
		public void OpenTakeGiftsWindow(Containers.Models.Cell[] cells,int amount)
		{
			_makeGiftsPanel.SetActive(false);
			_takeGiftsPanel.SetActive(true);
			// Needs at least two cells: index 0 fills the free gift and index 1 fills the video
			// gift.
			_freeGift.Set(cells[0]);
			_videoGift.Set(cells[1]);
			_dublonsCount.text = amount.ToString();
		}

		public void Deactivate(int index, bool instantly = false)
		{
			Deactivate(_videoButtons[index], instantly);
		}

		public bool IsVideoButtonEnable(int index)
		{
			// Enabled here means the button's own GameObject is active, whatever the state of its
			// parents.
			return _videoButtons[index].gameObject.activeSelf;
		}
	}
}
