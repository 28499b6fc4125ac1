/*
 * Shows the item popup for a slot or for the selected inventory cell. Show first works out which
 * item to describe from the current selection and the slot components on the object. It then maps
 * the item's kind to a popup layout, lets the view build the matching description and attaches
 * that description to the object. The last view used is kept so that selection changes refresh it,
 * and both subscriptions are dropped when the level unloads.
 */
using Containers.Models;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using LoadLevelManager.Signals;
using Survival.Controllers;
using Survival.Widgets;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace InteractableDescription.Managers
{
    public class ItemDescriptionManager : BaseDescriptionManager
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.Item;
        public override DescriptionType TypeDescription => DescriptionType.Item;

        private readonly SelectionManager _selectionManager;
        private readonly UnloadLevel _unloadLevel;

        private ItemDescriptionView _view;

        public ItemDescriptionManager(SelectionManager selectionManager,
                                      UnloadLevel unloadLevel)
        {
            _selectionManager = selectionManager;
            _unloadLevel = unloadLevel;
            _selectionManager.Listen(Refresh);
            _unloadLevel.Listen(Dispose);
        }

        private void Dispose()
        {
            _selectionManager.Unlisten(Refresh);
            _unloadLevel.Unlisten(Dispose);
        }

        public override void Show(BaseObjectDescription obj,
                                  BaseDescription description)
        {
            // Only NullReferenceException is caught, for example a null item reaching item.Kind.
            // It is logged and the popup is skipped, while other exceptions propagate.
            try
            {
                _view = (ItemDescriptionView)description;
                Cell cell = _selectionManager.Selected;
                Item item;

                bool hideProb = false;
                // Without a selection only upgrade slots can be described. A result slot is
                // checked first, then a recipe slot, and an object with neither is ignored.
                if (cell == null)
                {
                    UIUpgradableResultSlot resultSlot = obj.GetComponent<UIUpgradableResultSlot>();
                    if (resultSlot == null)
                    {
                        UIRecipeUpgradableSlot upgradeSlot = obj.GetComponent<UIRecipeUpgradableSlot>();
                        if (upgradeSlot == null) return;
                        item = upgradeSlot.GetItem();
                    }
                    else
                    {
                        item = resultSlot.GetItem();
                    }
                }
                else
                {
                    UIUpgradableResultSlot resultSlot = obj.GetComponent<UIUpgradableResultSlot>();
                    UIRecipeUpgradableSlot upgradeSlot = obj.GetComponent<UIRecipeUpgradableSlot>();
                    // With a selection, a plain object shows the selected cell's thing, while a
                    // slot on the object overrides it, and the recipe slot wins when both exist.
                    if (resultSlot == null && upgradeSlot == null)
                    {
                        item = cell.Thing;
                    }
                    else
                    {
                        item = upgradeSlot != null ? upgradeSlot.GetItem() : resultSlot.GetItem();
                    }
                    // True only when the cell's thing is shown: hovering a plain cell gives true,
                    // a result slot gives false.
                    hideProb = resultSlot == null && upgradeSlot == null;
                }

                // Any ThingClass not listed below keeps the generic Item layout.
                ItemDescriptionType type = ItemDescriptionType.Item;
                switch (item.Kind)
                {
                    case ThingClass.Food:
                    case ThingClass.Consumable:
                    case ThingClass.Water:
                        type = ItemDescriptionType.Food;
                        break;
                    case ThingClass.Build:
                        type = ItemDescriptionType.Station;
                        break;
                    case ThingClass.Tools:
                    case ThingClass.Weapon:
                        type = ItemDescriptionType.Tools;
                        break;
                    case ThingClass.Hat:
                    case ThingClass.Cape:
                    case ThingClass.Pants:
                    case ThingClass.Boots:
                        type = ItemDescriptionType.Cloth;
                        break;
                }

                BaseDescription description1 = _view.Init(type,
                                                           item.Uid.Uid,
                                                           item.Icon,
                                                           (RectTransform)obj.transform, 
                                                           hideProb);
                // When Init returns null, the object is left without a popup attached.
                if (description1 == null) return;
                obj.Init(description1.transform, description1.Draw);
            }
            catch (System.NullReferenceException ex)
            {
                Debug.LogErrorFormat("[{0}] Null in Show: {1}", GetType(), ex.Message);
            }
        }

        private void Refresh()
        {
            // Unity's bool conversion skips the refresh before the first Show or after the view is
            // destroyed.
            if (_view)
            {
                _view.Refresh();
            }
        }
    }
}
