/*
 * Two fog area follow modes; FullXYZ holds zero and is the default.
 */
namespace VolumetricFogAndMist
{
    public enum FOG_AREA_FOLLOW_MODE
    {
        FullXYZ,
        RestrictToXZPlane
    }
}
