/*
 * Serializable leaderboard row: user flag, position, nickname and score.
 */
using System;

namespace Survival.Models
{
    [Serializable]
    public class LeaderboardEntry
    {
        public bool User;
        public int Position;
        public string Nickname;
        public int Score;
    }
}
