/*
 * Three fog area sorting modes; DistanceToCamera holds zero and is the default.
 */
namespace VolumetricFogAndMist
{
    public enum FOG_AREA_SORTING_MODE
    {
        DistanceToCamera,
        Altitude,
        Fixed
    }
}
