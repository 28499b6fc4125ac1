/*
 * Holds the open flag and visit counter shared by place entries. A visit counts only while the
 * place is open. Unlock can only open a place, and nothing here closes it again.
 */
using Survival.GlobalMap.Data.Interfaces;

namespace Survival.GlobalMap.Data
{
    [System.Serializable]
    public class PlaceBase : IPlace, IVisit
    {
        [UnityEngine.SerializeField] protected bool _open;
        [UnityEngine.SerializeField] protected int _visitCount;

        public PlaceBase(bool open = true, int count = 0)
        {
            _open = open;
            _visitCount = count;
        }

        public bool Open => _open;
        public int VisitCount => _visitCount;

        public bool Visit()
        {
            if (_open)
            {
                _visitCount += 1;
            }
            return _open;
        }

        public void Unlock()
        {
            _open = true;
        }
    }

}
