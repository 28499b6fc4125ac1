/*
 * A generic place entry that adds a uid of any type to the shared open flag and visit count.
 */
namespace Survival.GlobalMap.Data
{
    public class Place<T> : PlaceBase
    {
        private T _uid;

        public Place(T uid, bool open = true, int count = 0) : base(open, count)
        {
            _uid = uid;
        }

        public T Uid => _uid;
    }
}
