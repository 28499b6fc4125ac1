using System;

namespace Construct
{
    // Where a section stands in its grid cell. A wall is any of the four sides.
    [Flags]
    public enum Air
    {
        North = 1,
        South = 2,
        East = 4,
        West = 8,
        Wall = North | South | East | West,
        Center = 16,
        Ground = 32
    }
}
