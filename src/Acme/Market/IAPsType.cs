/*
 * The ways a shop entry is obtained, set per IAPItem.
 */
namespace Acme.Market
{
    public enum IAPsType
    {
        Payment,
        Advertise,
        Free,
        FreeThing,
        SuperBox
    }
}
