/*
 * Two void shapes numbered from zero, unlike FOG_AREA_TOPOLOGY's 1 and 2.
 */
namespace VolumetricFogAndMist
{
    public enum FOG_VOID_TOPOLOGY
    {
        Sphere,
        Box
    }
}
