/*
 * Shows the item popup for an object that only carries a name and icon, using the same Item view
 * type as ItemDescriptionManager. The object's name serves as the description ID, and the last
 * Init argument, hideProb in ItemDescriptionManager, is always true. A missing description is
 * logged instead of attached.
 */
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using LoadLevelManager.Signals;
using UnityEngine;

namespace InteractableDescription.Managers
{
    public class ItemFindDescriptionManager : BaseDescriptionManager
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.ItemFind;
        public override DescriptionType TypeDescription => DescriptionType.Item;
        
        private readonly UnloadLevel _unloadLevel;

        private ItemDescriptionView _view;

        public ItemFindDescriptionManager(UnloadLevel unloadLevel)
        {
            _unloadLevel = unloadLevel;
            // The unload subscription only removes itself, so there is nothing else to release.
            _unloadLevel.Listen(Dispose);
        }

        private void Dispose()
        {

            _unloadLevel.Unlisten(Dispose);
        }

        public override void Show(BaseObjectDescription obj,
                                  BaseDescription description)
        {
            _view = (ItemDescriptionView)description;
            ItemDescriptionType type = ItemDescriptionType.ItemFind;
            BaseDescription description1 = _view.Init(type,
                                               obj.Name,
                                               obj.Icon,
                                               (RectTransform)obj.transform,
                                               true);
            // Logs the object name so the missing entry can be found.
            if (description1 == null)
            {
                Debug.LogError("No Description for " + obj.Name);
                return;
            }
            obj.Init(description1.transform, description1.Draw);
        }
    }
}
