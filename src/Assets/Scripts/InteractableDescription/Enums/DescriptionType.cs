/*
 * Eight description kinds; values do not line up with ObjectDescriptionType (Quest is 2 here, 3
 * there), so a numeric cast between them changes the member.
 */
namespace InteractableDescription.Enums
{
    public enum DescriptionType
    {
        None,
        Simple,
        Quest,
        Link,
        Item,
        Food,
        ItemFind,
        Cloth
    }
}
