using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;

namespace InteractableDescription.Abstracts
{
    // Fills the description popup of its kind (TypeDescription) for a tapped object of its kind (Type).
    public abstract class BaseDescriptionManager
    {
        public abstract ObjectDescriptionType Type { get; }

        public abstract DescriptionType TypeDescription { get; }

        /// <summary>
        /// Gets the tapped object and the popup to fill, per the Type/TypeDescription pairing.
        /// </summary>
        public abstract void Show(BaseObjectDescription obj, BaseDescription description);
    }
}
