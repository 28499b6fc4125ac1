/*
 * A serializable place entry keyed by an int uid; AvailablePlaces uses it for both anchors and
 * regions.
 */
namespace Survival.GlobalMap.Data
{
    [System.Serializable]
    public class PlaceInt: PlaceBase
    {
        [UnityEngine.SerializeField] private int _uid;
        
        public PlaceInt(int uid, bool open = true, int count = 0) : base(open, count)
        {
            _uid = uid;
        }
        
        public int Uid => _uid;
    }

}
