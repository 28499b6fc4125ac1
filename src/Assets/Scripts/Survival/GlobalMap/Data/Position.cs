/*
 * Five map position states; Anchor holds zero and is the default.
 */
namespace Survival.GlobalMap.Data
{
    public enum Position
    {
        Anchor,
        Island,
        ToIsland,
        ToAnchor,
        Ocean
    }
}
