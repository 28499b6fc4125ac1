/*
 * Two UI particle render modes; Billboard holds zero and is the default.
 */
namespace UiParticles
{
    public enum UiParticleRenderMode
    {
        Billboard,
        StreachedBillboard
    }
}
