namespace Construct
{
    // How a construction stands on the others: what it carries and what carries it.
    public enum SectionType
    {
        None,
        Ground,
        Wall,
        Center,
        InWater,
        InWaterConnected,
        AirGround
    }
}
