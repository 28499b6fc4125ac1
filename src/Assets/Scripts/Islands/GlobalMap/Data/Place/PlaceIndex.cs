/*
 * A serializable place entry keyed by an island index; AvailablePlaces matches islands by its Uid.
 */
using Island = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.Data
{
    [System.Serializable]
    public class PlaceIndex: PlaceBase
    {
        [UnityEngine.SerializeField] private Island _uid;
        
        public PlaceIndex(Island uid, bool open = true, int count = 0) : base(open, count)
        {
            _uid = uid;
        }
        
        public Island Uid => _uid;
    }

}
