/*
 * Fabric station panel whose single "Output" container, built from the input prefab and grid,
 * shows the results of a recipe. OpenCraftWindow shows one cell per result item.
 */
using Acme.Helpers;
using Things.Models;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Cells_Controllers;
using Zenject;

namespace Survival.Views.UIPanels
{
	public class UIFabricPanel : Survival.Views.Panels.UIStationAbstractPanel
	{
		public override void ContainerRegister()
		{
			_containers.Add("Output", new Survival.Views.Panels.UIStationAbstractPanel.Container(_cellInputPrefab, _gridInput));
		}
		
		public void Listen(string headerLable, System.Action onCollect, System.Action onVideo, UIDragItem dragItem)
		{
			// Reorders the arguments for the base Listen, which takes the drag item before the
			// video callback.
			Listen(headerLable, onCollect, dragItem, onVideo);
		}

		public override void OpenCraftWindow(StationRecipe reciept)
		{
			Survival.Views.Panels.UIStationAbstractPanel.Container container = GetConteiner("Output");

			for (int i = 0; i < container.Cells.Length; i++)
			{
				UIDragItemCell cell = container.Cells[i];

				// One visible cell per result: with 2 results and 4 cells, cells 0 and 1 get an
				// icon and an amount while cells 2 and 3 are hidden; a null recipe hides every
				// cell.
				if (((reciept != null) && (i < reciept.Result.Length)))
				{
					Ingredient item = reciept.Result[i];
					if (!cell.gameObject.activeSelf)
					{
						cell.gameObject.SetActive(true);
					}
					cell.SetBackground(item.Item.Icon, item.Amount.ToString());
				}
				else
				{
					cell.gameObject.SetActive(false);
				}
			}
		}
	}
}
