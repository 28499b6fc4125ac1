/*
 * Seven object description kinds; None holds zero and is the default.
 */
namespace InteractableDescription.Enums
{
    public enum ObjectDescriptionType
    {
        None,
        Standart,
        Link,
        Quest,
        Item,
        Food,
        ItemFind
    }
}
