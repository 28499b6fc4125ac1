/*
 * The rating is computed lazily and cached in _rating, where -1 means stale; a buildings change
 * only marks it stale, and the next GetCurrentRating recomputes it. Calculate reads the saved
 * builder JSON under the key from SettingsPrefs and sums Level + 1 over its sections, so sections
 * at levels 0 and 2 give 1 + 3 = 4. Without a BuildingsChange source the first value is kept for
 * good.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Construct.Model;
using Survival.Models;
using Survival.Signals;
using Zenject;

namespace DefaultNamespace.RatingRaft
{
    // The raft's rating on the status bar: every construction saved on the raft counts once per level.
    public class RatingRaftManager : IInitializable, IDisposable
    {
        private readonly IDataService _dataService;
        private readonly BuildingsChange _buildingsChange;

        private int _rating = -1;

        public RatingRaftManager(IDataService dataService, BuildingsChange buildingsChange = null)
        {
            _dataService = dataService;
            _buildingsChange = buildingsChange;
        }

        public void Initialize()
        {
            _buildingsChange?.Listen(OnBuildingsChange);
        }

        public void Dispose()
        {
            _buildingsChange?.Unlisten(OnBuildingsChange);
        }

        public int GetCurrentRating()
        {
            if (_rating < 0)
            {
                _rating = Calculate();
            }

            return _rating;
        }

        private void OnBuildingsChange(List<string> buildings)
        {
            _rating = -1;
        }

        private int Calculate()
        {
            var key = SettingsPrefs.GetKey("Builder");
            // An empty key or no saved object gives 0, which is cached like any other value.
            var building = string.IsNullOrEmpty(key) ? null : _dataService.GetObject<BuilderJson>(key, null);
            return building == null || building.Sections == null ? 0 : building.Sections.Sum(x => x.Level + 1);
        }
    }
}
