/*
 * Fills the food popup for a food object. The name and description are localized from the object's
 * name, the icon comes from the items database and the effect view from the effects data, all
 * keyed by that same name. The object is then tied to the view, and a UI tree update is fired.
 */
using Acme.Localization.Controllers;
using Containers.Models;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using InteractableInterface.Signals;
using Survival.Scales.DataBase;
using Things.Models;
using UnityEngine;
using Items = Things.Models.Items;

namespace InteractableDescription.Managers
{
    public class FoodDescriptionManager : BaseDescriptionManager
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.Food;
        public override DescriptionType TypeDescription => DescriptionType.Food;

        private readonly DescriptionBase _db;
        private readonly LocalizationManager _localization;
        private readonly Items _itemsDb;
        private readonly EffectsData _effectsData;
        private readonly UpdateInterfaceTree _updateTree;

        public FoodDescriptionManager(DescriptionBase db,
                                      LocalizationManager localization,
                                      UpdateInterfaceTree updateTree,
                                      Items itemsDB,
                                      EffectsData effectsData)
        {
            _db = db;
            _localization = localization;
            _itemsDb = itemsDB;
            _effectsData = effectsData;
            _updateTree = updateTree;
        }

        public override void Show(BaseObjectDescription obj, BaseDescription description)
        {
            // Throws InvalidCastException if the Food view is not a FoodDescription.
            FoodDescription view = (FoodDescription)description;
            string itemName = _localization.Get(obj.Name, "Name");
            string itemDescription = _localization.Get(obj.Name, "Description");

            var effectView = _effectsData.GetWindowView(obj.Name);

            // The object's transform is cast to RectTransform, so described food objects must be
            // UI elements.
            view.Init(itemName,
                      itemDescription,
                      _itemsDb.Get(obj.Name).Icon,
                      (RectTransform)obj.transform,
                      effectView, false);
            // Hands the object the view's transform and its Draw method as a callback.
            obj.Init(description.transform, description.Draw);
            _updateTree.Fire();
        }
    }
}
