/*
 * Ribbon kinds; None is last at 6, so the zero default is Special.
 */
namespace DefaultNamespace.ModernShop
{
    public enum TypeRibbon
    {
        Special,
        New,
        Best,
        Limited,
        Sales,
        Free,
        None
    }
}
