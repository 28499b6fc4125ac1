/*
 * Seven item description kinds; None holds zero and is the default.
 */
namespace InteractableDescription.Views
{
    public enum ItemDescriptionType
    {
        None,
        Item,
        Food,
        Station,
        Tools,
        ItemFind,
        Cloth
    }
}
