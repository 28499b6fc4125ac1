/*
 * Explicit values with gaps (Mist 10, Fog 41, Custom 1000) stay fixed when members are added;
 * Clear is the zero default.
 */
namespace VolumetricFogAndMist
{
    public enum FOG_PRESET
    {
        Clear = 0,
        Mist = 10,
        WindyMist = 11,
        LowClouds = 20,
        SeaClouds = 21,
        GroundFog = 30,
        FrostedGround = 31,
        FoggyLake = 32,
        Fog = 41,
        HeavyFog = 42,
        SandStorm1 = 50,
        Smoke = 51,
        ToxicSwamp = 52,
        SandStorm2 = 53,
        WorldEdge = 200,
        Custom = 1000
    }
}
