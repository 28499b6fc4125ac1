/*
 * Builds a generated leaderboard around the player's score and stores it through the data service.
 * Load reads nothing back: it creates count entries with random nicknames and scores, sorts them
 * highest first, numbers their positions and saves the array.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

namespace Survival.Models
{
    public class Leaderboard
    {
        private readonly Nicknames _nicknames;
        private readonly IDataService _db;

        public Leaderboard(Nicknames nicknames, IDataService db)
        {
            _nicknames = nicknames;
            _db = db;
        }

        public LeaderboardEntry[] Entries { get; private set; }

        private void Save()
        {
            // The count is stored under "Entries" and each entry under its index, then the service
            // is flushed.
            _db.SetInt("Entries", Entries.Length);

            int index = 0;
            foreach (LeaderboardEntry entry in Entries)
            {
                _db.SetObject(index.ToString(), entry);
                index++;
            }

            _db.Save();
        }

        public void Load(int count, long score)
        {
            Generate(count, score);
        }

        private void Generate(int count, long score)
        {
            // For score 1000, min is 714 and max 1400, and the int Random.Range excludes max.
            // Scores below 2 give min 0, so max falls back to 100.
            int min = (int) (score / 1.4f);
            int max = min != 0 ? (int) (score * 1.4f) : 100;

            var result = new List<LeaderboardEntry>();
            for (int i = 0; i < count; i++)
            {
                var entry = new LeaderboardEntry
                {
                    Nickname = _nicknames.Get(),
                    Score = Random.Range(min, max)
                };
                result.Add(entry);
            }

            result.Sort((x, y) => -x.Score.CompareTo(y.Score));

            // Integer arithmetic: a top score of 1400 gives 846 - 1184400/30000 = 846 - 39 = 807,
            // and the following entries take 808, 809 and so on.
            int position = 846 - 846 * result[0].Score / 30000;
            for (int i = 0; i < result.Count; i++)
            {
                result[i].Position = position++;
            }

            Entries = result.ToArray();

            Save();
        }
    }
}
