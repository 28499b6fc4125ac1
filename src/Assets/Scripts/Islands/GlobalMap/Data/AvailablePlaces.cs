/*
 * Keeps the player's record of which islands, anchors and regions are known, open and how often
 * visited, as three serializable lists of place entries keyed by uid. The Add methods skip any uid
 * already present, so entries added through them stay unique per list. The constructor stores the
 * caller's island list as given and starts the anchors and regions empty. Lookups give null or
 * false for an unknown uid, visits go through each entry's own Visit, and the query methods reduce
 * filtered entries to plain uid lists.
 */
using System.Collections.Generic;
using Survival.GlobalMap.Data.Interfaces;

namespace Survival.GlobalMap.Data
{
    [System.Serializable]
    public class AvailablePlaces
    {
        [UnityEngine.SerializeField] private List<PlaceIndex> _islands;
        [UnityEngine.SerializeField] private List<PlaceInt> _anchors;
        [UnityEngine.SerializeField] private List<PlaceInt>_regions;
        
        public AvailablePlaces(List<PlaceIndex> islands)
        {
            _anchors = new List<PlaceInt>();
            _regions = new List<PlaceInt>();
            _islands = islands;
        }

        public bool IslandIsOpen(Islands.Data.Index island)
        {
            // Find returns null when nothing matches, so an unknown island reads as closed instead
            // of throwing.
            var visit = _islands.Find((i) => i.Uid == island);
            return visit != null && visit.Open;
        }

        public bool VisitIsland(Islands.Data.Index island)
        {
            var visit = _islands.Find((i) => i.Uid == island);
            // An unknown island gives false and records nothing.
            return Visit(visit);
        }

        public bool VisitAnchor(int anchorUid, int regionsUid)
        {
            var visit = _anchors.Find((a)=>a.Uid == anchorUid);
            var regionVisit = _regions.Find((a)=>a.Uid == regionsUid);
            // The non-short-circuit & makes both visits run, so the region's count still rises
            // when the anchor is missing or closed. The result is true only when both are found
            // and open.
            return Visit(visit) & Visit(regionVisit);
        }

        private static bool Visit(IVisit place)
        {
            // A missing place counts as a failed visit; an existing one increases its count only
            // while open.
            return place != null && place.Visit();
        }

        public void AddIsland(PlaceIndex island)
        {
            // A duplicate uid is ignored, so the first entry keeps its open flag and visit count.
            if (!_islands.Exists(x => x.Uid == island.Uid))
            {
                _islands.Add(island);
            }
        }

        public void AddIslands(List<PlaceIndex> islands)
        {
            foreach (var island in islands)
            {
                // Goes through AddIsland, so duplicates inside the passed list are dropped as
                // well.
                AddIsland(island);
            }
        }

        public void AddAnchor(PlaceInt anchor)
        {
            if (!_anchors.Exists(x => x.Uid == anchor.Uid))
            {
                _anchors.Add(anchor);
            }
        }

        public void AddRegion(PlaceInt region)
        {
            if (!_regions.Exists(x => x.Uid == region.Uid))
            {
                _regions.Add(region);
            }
        }

        public PlaceIndex GetIsland(Islands.Data.Index island)
        {
            return _islands.Find((i) => i.Uid == island);
        }

        public PlaceInt GetRegion(int region)
        {
            if (!_regions.Exists((a) => a.Uid == region))
            {
                return null;
            }
            return _regions.Find((a) => a.Uid == region);
        }

        public List<int> GetOpenRegions()
        {
            // Regions recorded as closed are left out.
            var open = _regions.FindAll((r) => r.Open);
            return GetIndexFromList(open);
        }

        public PlaceInt GetAnchor(int anchor)
        {
            if (!_anchors.Exists((a) => a.Uid == anchor))
            {
                return null;
            }

            return _anchors.Find((a) => a.Uid == anchor);
        }

        public List<int> GetAvailableAnchors()
        {
            var open = _anchors.FindAll((a) => a.Open);
            return GetIndexFromList(open);
        }

        public List<int> GetVisitedAnchors()
        {
            var open = _anchors.FindAll((a) => a.Open);
            // Example: open anchors 1 with two visits and 3 with none give [1]. Closed anchors
            // never appear, whatever their count.
            var visited = open.FindAll((a) => a.VisitCount > 0);
            return GetIndexFromList(visited);
        }

        private static List<int> GetIndexFromList(List<PlaceInt> list)
        {
            // Keeps list order; an empty list gives an empty result.
            var indexList = new List<int>();
            foreach (var place in list)
            {
                indexList.Add(place.Uid);
            }
            return indexList;
        }

        private static List<Islands.Data.Index> GetIndexFromList(List<PlaceIndex> list)
        {
            var indexList = new List<Islands.Data.Index>();
            foreach (var place in list)
            {
                indexList.Add(place.Uid);
            }
            return indexList;
        }

        public void SetIslandOpen(Islands.Data.Index island)
        {
            var visit = _islands.Find((i) => i.Uid == island);
            // An island that is not tracked yet is added already open with zero visits. An
            // existing one is unlocked and keeps its visit count.
            if (visit == null)
            {
                visit = new PlaceIndex(island, true);
                AddIsland(visit);
                return;
            }
            visit.Unlock();
        }

        public void SetRegionOpen(int region)
        {
            var visit = _regions.Find((r) => r.Uid == region);
            // An unknown region is ignored; unlike islands, no entry is created.
            visit?.Unlock();
        }

        public override string ToString()
        {
            // Debug text with one line per list. Each entry prints as uid.open.visitCount, e.g.
            // "4.True.2; ".
            var result = string.Empty;
            result += "\n\tIslands: " + ToString(_islands);
            result += "\n\tAnchors: " + ToString(_anchors);
            result += "\n\tRegions: " + ToString(_regions);
            return result;
        }

        private static string ToString(List<PlaceInt> list)
        {
            // A null list prints as a marker instead of throwing.
            if (list == null) return "null list";

            var str = string.Empty;
            foreach (var point in list)
            {
                str += string.Format("{0}.{1}.{2}; ", point.Uid, point.Open, point.VisitCount);
            }
            return str;
        }
        
        private static string ToString(List<PlaceIndex> list)
        {
            if (list == null) return "null list";

            var str = string.Empty;
            foreach (var point in list)
            {
                str += string.Format("{0}.{1}.{2}; ", point.Uid, point.Open, point.VisitCount);
            }
            return str;
        }
        
    }

}
