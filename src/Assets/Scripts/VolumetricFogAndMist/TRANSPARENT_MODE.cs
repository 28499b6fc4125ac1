/*
 * Two transparency modes; None holds zero and is the default.
 */
namespace VolumetricFogAndMist
{
    public enum TRANSPARENT_MODE
    {
        None,
        Blend
    }
}
