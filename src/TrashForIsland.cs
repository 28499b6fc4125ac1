/*
 * Serializable record of one trash item on an island: its uid and the place slot it occupies.
 */
using System;

namespace DefaultNamespace.Survival.Islands
{
    [Serializable]
    public class TrashForIsland
    {
        public string Uid;
        [UnityEngine.HideInInspector]
        public int Place;

        public TrashForIsland(string uid, int place)
        {
            Uid = uid;
            Place = place;
        }
    }
}
