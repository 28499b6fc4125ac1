/*
 * Wraps the player's statuses, exposing health, hunger and thirst directly and any status by uid.
 */
using Survival.Scales.Statuses;
using Survival.Scales.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Survival.Models
{

    [System.Serializable]
    public class PlayerStatus
    {
        public const string HEALTH = "Health";
        public const string HUNGER = "Hunger";
        public const string THIRST = "Thirst";

        public readonly IStatus Health;
        public readonly IStatus Hunger;
        public readonly IStatus Thirst;

        private List<IStatus> _statuses;

        /// <summary>
        /// Single throws unless the list holds exactly one status for each of the three uids; the
        /// hunger and thirst maximums are then forced to 100 whatever the data says.
        /// </summary>
        public PlayerStatus(List<Status> statuses)
        {
            Health = statuses.Single(x => x.Uid.Equals(HEALTH));
            Hunger = statuses.Single(x => x.Uid.Equals(HUNGER));
            Thirst = statuses.Single(x => x.Uid.Equals(THIRST));

            _statuses = new List<IStatus>();
            foreach (Status status in statuses)
            {
                _statuses.Add(status);
            }

            Hunger.Maximum = 100;
            Thirst.Maximum = 100;
        }

        public List<IStatus> Statuses
        {
            get { return _statuses; }
        }

        public IStatus GetStatus(string uid)
        {
            // Returns null when no status has this uid.
            return _statuses.Find(x => x.Uid.Equals(uid));
        }
    }
}
