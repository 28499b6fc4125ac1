/*
 * Switches a no-ads state on, off, or to its opposite.
 */
namespace Acme.Interfaces
{
    public interface INoAdsStatus
    {
        void On();

        void Off();

        void Toggle();
    }
}
