/*
 * Keeps the player's record of opened and visited map places (anchors, regions, islands) and
 * stores it through the data service under a key from SettingsPrefs. The record is loaded lazily
 * the first time Places is read; if nothing is saved yet, a fresh record is seeded from anchor 1.
 * Visiting an anchor adds its neighbouring anchors from AnchorsTrip and the islands found by
 * IslandsSystem, and a started tutorial quest can open islands and refresh their markers. Every
 * change is saved at once.
 */
using UnityEngine;
using Acme.Cloud.DataService.Interfaces;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Models;
using Survival.Signals;

namespace Survival.GlobalMap
{
    public class AvailablePlacesManager
    {
        /// <summary>
        /// Storage key for the saved AvailablePlaces; set once in the constructor.
        /// </summary>
        private string _saveKey;
        /// <summary>
        /// Cached record; null until Load or Clear runs, so read it through Places, not directly.
        /// </summary>
        private AvailablePlaces _places;
        private readonly IDataService _dataService;
        private readonly IslandsSystem _islandsSystem;
        private readonly AnchorsTrip _anchorsTrip;
        private readonly IslandsGenerator _islandsGenerator;
        
        public AvailablePlacesManager
        (
            IDataService dataService,
            IslandsSystem islandsSystem,
            AnchorsTrip anchorsTrip,
            IslandsGenerator islandsGenerator,
            TutorialQuestStart tutorialQuestStart
        )
        {
            _dataService = dataService;
            _islandsSystem = islandsSystem;
            _islandsGenerator = islandsGenerator;
            _anchorsTrip = anchorsTrip;

            _saveKey = SettingsPrefs.GetKey("AvailablePlacesManager");
            // From here on, each quest start reaches TryOpenIsland with its quest string, so this
            // manager must exist before quests start.
            tutorialQuestStart.Listen(TryOpenIsland);
        }
        
        //-------------------------------------------------------------------------------------------------
        public AvailablePlaces Places
        {
            get
            {
                // Lazy load: the first read pulls the saved record, or builds a new one through
                // Clear when the key is missing.
                if (_places == null) Load();
                return _places;
            }
        }
 
        //-------------------------------------------------------------------------------------------------
        #region START SAVE LOAD CLEAR
        public void Save()
        {
            Debug.LogFormat("[{0}] Save {1}\n", GetType(), Places);
            _dataService.SetObject(_saveKey, Places);
        }
        
        /// <summary>
        /// Replaces the cached record with the stored one, or resets it when nothing is stored,
        /// then logs the result.
        /// </summary>
        public void Load()
        {
            if (_dataService.Has(_saveKey))
            {
                _places = _dataService.GetObject<AvailablePlaces>(_saveKey);
            } else
            {
                Clear();
            }

            var msg = string.Format("[{0}] Load {1}", GetType(), Places);            
            Debug.Log(msg);
        }
        
        public void Clear()
        {
            // _places is assigned before AddFirstPlaces and Save read Places, so the getter finds
            // it set and does not call Load again.
            _places = new AvailablePlaces(_islandsSystem.GetIslandsFromAnchor(1));
            AddFirstPlaces();
            Save();
        }
        
        /// <summary>
        /// Seeds the start state: the islands of anchor 1, anchor 1 added as both anchor and
        /// region, and region 2 added with different PlaceInt values.
        /// </summary>
        public void AddFirstPlaces()
        {
            var startPlace = new PlaceInt(1, true, 1);
            var nextPlace = new PlaceInt(2, false, 0);

            Places.AddIslands(_islandsSystem.GetIslandsFromAnchor(1));
            Places.AddAnchor(startPlace);
            Places.AddRegion(startPlace);
            Places.AddRegion(nextPlace);
        }
        
        #endregion


        //------------------------------------------------------------------------------------------------------
        
        #region ISLANDS
        public bool IslandIsOpen(Index island)
        {
            return Places.IslandIsOpen(island);
        }

        /// <summary>
        /// Handles a quest start: if IslandsSystem lists island models for the quest, each island
        /// is marked open, saved, and its map marker is redrawn; with no models nothing changes.
        /// </summary>
        private void TryOpenIsland(string quest)
        {
            var models = _islandsSystem.GetModelsIsland(quest);
            
            if (models.Count == 0) return;

            var msg = $"Open island ";

            foreach(var model in models)
            {
                var index = model.Island;
                Places.SetIslandOpen(index);
                Save();
                _islandsGenerator.UpdateMarker(index);
                msg += $"{index} ";
            }
        }
        
        public void VisitIsland(Index island)
        {
            Places.VisitIsland(island);
            Save();
        }
        #endregion
        
        //-------------------------------------------------------------------------------------------------

        #region ANCHORS

        public void VisitAnchor(int anchor)
        {
            // Runs before Places.VisitAnchor, so on the first visit the neighbour anchors from
            // AnchorsTrip are added with a zero count. Anchors already known are skipped.
            // GetAnchor must return a place for this anchor, since its result is dereferenced.
            if (Places.GetAnchor(anchor).VisitCount == 0)
            {
                var nextAnchors = _anchorsTrip.GetNextAnchors(anchor);
           
                foreach (var na in nextAnchors)
                {
                    if (Places.GetAnchor(na) == null)
                    {
                        Places.AddAnchor(new PlaceInt(na, true, 0));
                    }
                }
            }
            
            // The visit is recorded with the anchor's region, and the anchor's islands are added,
            // before the single save below.
            int region = _islandsSystem.GetRegion(anchor);
            Places.VisitAnchor(anchor, region);
            
            var islands = _islandsSystem.GetIslandsFromAnchor(anchor);
            Places.AddIslands(islands);

            Save();
        }
        #endregion

        /// <summary>
        /// Prints the places record, which also loads it if it is not loaded yet.
        /// </summary>
        public override string ToString()
        {
            return Places.ToString();
        }
    }
}
