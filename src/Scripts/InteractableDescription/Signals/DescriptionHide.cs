/*
 * Carries a described object to DescriptionManager, which hides its type's popup.
 */
using InteractableDescription.Test;
using Zenject;

namespace InteractableDescription.Signals
{
    public class DescriptionHide : Signal<BaseObjectDescription, DescriptionHide> { }
}
