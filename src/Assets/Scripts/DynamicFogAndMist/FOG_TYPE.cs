/*
 * Eight desktop and mobile fog rendering variants, numbered implicitly from zero,
 * DesktopFogWithSkyHaze first.
 */
namespace DynamicFogAndMist
{
    public enum FOG_TYPE
    {
        DesktopFogWithSkyHaze,
        MobileFogWithSkyHaze,
        MobileFogOnlyGround,
        DesktopFogPlusWithSkyHaze,
        MobileFogSimple,
        MobileFogBasic,
        MobileFogOrthogonal,
        DesktopFogPlusOrthogonal
    }
}
