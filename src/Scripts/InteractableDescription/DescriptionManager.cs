/*
 * Routes click and hide signals for described objects to per-type managers and their popup views.
 * The constructor deactivates every view and groups the views by DescriptionType. A click picks
 * the one manager whose Type matches the object, fetches the view for that manager's description
 * type and lets the manager fill and show it. A hide closes that view.
 */
using System.Collections.Generic;
using System.Linq;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using InteractableDescription.Test;
using InteractableDescription.Views;

namespace InteractableDescription
{
    public class DescriptionManager
    {
        private readonly Dictionary<DescriptionType, List<BaseDescription>> _descriptions = new Dictionary<DescriptionType, List<BaseDescription>>();

        private readonly List<BaseDescriptionManager> _managers;
        private readonly DescriptionClick _descriptionClick;
        private readonly DescriptionHide _descriptionHide;

        public DescriptionManager(List<BaseDescription> descriptions,
                                  List<BaseDescriptionManager> managers,
                                  DescriptionClick descriptionClick,
                                  DescriptionHide descriptionHide)
        {
            _managers = managers;
            _descriptionClick = descriptionClick;
            _descriptionHide = descriptionHide;
            _descriptionClick.Listen(OnClick);
            _descriptionHide.Listen(OnHide);
            foreach (BaseDescription description in descriptions)
            {
                // Views start inactive, and GetDescriptionByType uses activeSelf to tell whether
                // one is open.
                description.gameObject.SetActive(false);
                if (!_descriptions.ContainsKey(description.Type)) _descriptions.Add(description.Type, new List<BaseDescription>());
                _descriptions[description.Type].Add(description);
            }
        }

        private void OnHide(BaseObjectDescription obj)
        {
            // Single throws unless exactly one injected manager has this object type.
            BaseDescriptionManager manager = _managers.Single(f => f.Type == obj.Type);
            BaseDescription description = GetDescriptionByType(manager.TypeDescription);
            if (description == null) return;
            description.Hide();
        }

        private void OnClick(BaseObjectDescription obj)
        {

            BaseDescriptionManager manager = _managers.Single(f => f.Type == obj.Type);
            BaseDescription description = GetDescriptionByType(manager.TypeDescription);
            if (description == null) return;
            manager.Show(obj, description);
        }

        /// <summary>
        /// Only the first view registered for a type is ever returned. Indexing the dictionary
        /// throws KeyNotFoundException if no view of that type was injected.
        /// </summary>
        public BaseDescription GetDescriptionByType(DescriptionType type)
        {
            List<BaseDescription> descriptions = _descriptions[type];
            // This is Unity's null check, so a destroyed view also yields null.
            if (descriptions[0] == null)
            {

                return null;
            }

            // An open view is hidden before reuse, so each Show starts from a closed view.
            if (descriptions[0].gameObject.activeSelf)
            {
                descriptions[0].Hide();
            }

            return descriptions[0];
        }
    }
}
