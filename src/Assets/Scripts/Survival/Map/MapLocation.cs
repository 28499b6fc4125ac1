/*
 * Five map locations; Raft holds zero and is the default.
 */
namespace Survival.Map
{
    public enum MapLocation
    {
        Raft,
        House,
        Temple,
        Boat,
        Islands
    }
}
