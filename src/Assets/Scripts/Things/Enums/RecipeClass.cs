/*
 * Recipe classes; None sits at 4, not zero, so Resources is the default.
 */
namespace Things.Enums
{
    public enum RecipeClass
    {
        Resources,
        Tools,
        Structures,
        Consumables,
        None,
        DropContainers
    }
}
