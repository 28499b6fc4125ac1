/*
 * A serializable trip record with start and finish values and a timer id. All three default to 0,
 * ResetTrip puts them back to 0, and ToString prints e.g. "from 2 to 5 _ timerId-7".
 */
using System;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class Trip
    {
        public int Start;
        public int Finish;
        public int IdTimer;

        public Trip(int start = 0, int finish = 0, int timer = 0)
        {
            Start = start;
            Finish = finish;
            IdTimer = timer;
        }

        public void ResetTrip()
        {
            Start = 0;
            Finish = 0;
            IdTimer = 0;
        }

        public override string ToString()
        {
            return String.Format("from {0} to {1} _ timerId-{2}", Start, Finish, IdTimer);
        }
    }

}
