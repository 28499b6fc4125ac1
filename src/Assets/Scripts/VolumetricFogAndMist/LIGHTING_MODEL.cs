/*
 * Three lighting models; Classic holds zero and is the default.
 */
namespace VolumetricFogAndMist
{
    public enum LIGHTING_MODEL
    {
        Classic,
        Natural,
        SingleLight
    }
}
