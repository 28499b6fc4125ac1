/*
 * Internal contract with a settable VolumetricFog reference and DestroySelf.
 */
namespace VolumetricFogAndMist
{
    internal interface IVolumetricFogRenderComponent
    {
        VolumetricFog fog { get; set; }

        void DestroySelf();
    }
}
