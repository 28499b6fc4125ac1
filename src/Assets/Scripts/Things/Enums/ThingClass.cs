/*
 * Eighteen thing classes; None is 14, not zero, so the default is Trash, and Resources (6) and
 * Resource (15) are distinct.
 */
namespace Things.Enums
{
    public enum ThingClass
    {
        Trash,
        Food,
        Consumable,
        Tools,
        Weapon,
        Build,
        Resources,
        Hat,
        Cape,
        Pants,
        Boots,
        Water,
        Region,
        LongrangedWeapon,
        None,
        Resource,
        Item,
        Ammo
    }
}
