/*
 * Carries a clicked described object to DescriptionManager, which shows its popup.
 */
using InteractableDescription.Test;
using Zenject;

namespace InteractableDescription.Signals
{
    public class DescriptionClick : Signal<BaseObjectDescription, DescriptionClick> { }
}
