using System;
using Survival.Models;

namespace DropContainers.Models
{
    // One kind of drop container in the DropContainers table: what it may hold.
    [Serializable]
    public class DropContainerModel
    {
        public string Uid;
        public PickableRandom Content;
    }
}
