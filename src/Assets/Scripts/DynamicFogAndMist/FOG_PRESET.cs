/*
 * Fog presets numbered implicitly from zero, unlike the explicitly numbered VolumetricFogAndMist
 * FOG_PRESET.
 */
namespace DynamicFogAndMist
{
    public enum FOG_PRESET
    {
        Clear,
        Mist,
        WindyMist,
        GroundFog,
        Fog,
        HeavyFog,
        SandStorm,
        Custom
    }
}
