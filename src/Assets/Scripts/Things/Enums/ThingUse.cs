/*
 * Fourteen tool and use kinds; None holds zero and Bow is last at thirteen.
 */
namespace Things.Enums
{
    public enum ThingUse
    {
        None,
        Hammer,
        MetalHammer,
        Spear,
        Axe,
        Hook,
        MetalHook,
        FishingRod,
        PickAxe,
        Consume,
        NonThing,
        Weapon,
        LongrangeWeapon,
        Bow
    }
}
