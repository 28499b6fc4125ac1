/*
 * Holds one map event's state: reward uids, hunger and thirst costs, end time and dublon price.
 */
namespace Survival.MapEvents
{
    public class EventData
    {
        public string Uid;
        public bool IsStart;
        public long EndTime;
        public int[] Required;
        public string[] Rewards;
        public int DublonPrice;

        /// <summary>
        /// Fixes the sizes at three reward slots and two required values, which other code indexes
        /// directly.
        /// </summary>
        public EventData(string uid)
        {
            Uid = uid;
            Rewards = new string[3];
            Required = new int[2];
        }
    }
}
