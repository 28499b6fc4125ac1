/*
 * Numbered from 1, so the zero default names no topology.
 */
namespace VolumetricFogAndMist
{
    public enum FOG_AREA_TOPOLOGY
    {
        Sphere = 1,
        Box = 2
    }
}
