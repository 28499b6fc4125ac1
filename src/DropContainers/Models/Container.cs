using Containers;

namespace DropContainers.Models
{
    // The loot of one drop container in the world, rolled when the container is made.
    public class Container
    {
        public string Uid;
        public string Name;
        public IStorage ItemsToDrop;
        public int ProbalityMainPrize;
    }
}
