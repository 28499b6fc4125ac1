/*
 * Pairs a drop container with a place slot, defaulting to -1.
 */
using System;
using DropContainers;

namespace Survival.Islands.Data
{
    [Serializable]
    public class DropContainersForIsland
    {
        public DropContainerComponent Container;
        public int Place = -1;
    }
}
