/*
 * Shows a simple title-and-text popup for an object. The object's name is the ID of an entry in
 * the description asset, and that entry holds the localization keys for both texts.
 */
using Acme.Localization.Controllers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using UnityEngine;

namespace InteractableDescription.Managers
{
    public class ObjectDescriptionManager : BaseDescriptionManager
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.Standart;
        public override DescriptionType TypeDescription => DescriptionType.Simple;

        private readonly DescriptionBase _db;
        private readonly LocalizationManager _localization;

        public ObjectDescriptionManager(DescriptionBase db,
                                        LocalizationManager localization)
        {
            _db = db;
            _localization = localization;
        }

        public override void Show(BaseObjectDescription obj,
                                  BaseDescription description)
        {
            
            // Every described object name needs an entry here: a missing ID returns null, and
            // reading TitleKey then throws.
            Description temp = _db.GetDescription(obj.Name);
            string objectName = _localization.Get(temp.TitleKey);
            string objectDescription = _localization.Get(temp.TextKey);

            ((SimpleDescription)description).Init(objectName,
                                                  objectDescription,
                                                  (RectTransform)obj.transform);
            // Attaches the popup to the object through the view's transform and Draw callback.
            obj.Init(description.transform, description.Draw);
        }
    }
}
