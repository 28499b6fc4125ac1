/*
 * Three modes; AutoDetectInEditor holds zero and is the default.
 */
namespace VolumetricFogAndMist
{
    public enum SPSR_BEHAVIOUR
    {
        AutoDetectInEditor,
        ForcedOn,
        ForcedOff
    }
}
