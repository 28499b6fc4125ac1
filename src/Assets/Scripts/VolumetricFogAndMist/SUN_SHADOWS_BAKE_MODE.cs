/*
 * Two sun shadow bake modes; Realtime holds zero and is the default.
 */
namespace VolumetricFogAndMist
{
    public enum SUN_SHADOWS_BAKE_MODE
    {
        Realtime,
        Discrete
    }
}
