/*
 * A static island catalog held in a downloadable ScriptableObject asset. Each ModelIsland ties an
 * island index to its region, anchor, starting open flag and opening quest. Every method is a
 * linear search over this one list, translating between islands, anchors and regions.
 * GetIslandsFromAnchor builds fresh PlaceIndex entries in the form AvailablePlaces stores, seeded
 * from the catalog's open flags.
 */
using System.Collections.Generic;
using Survival.Islands.Data;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{
    [CreateAssetMenu(menuName = "Islands/IslandsSystem", fileName = "IslandsSystem")]
    public class IslandsSystem : Models.DownloadableScriptableObject
    {
        [FormerlySerializedAs("_islands")] [SerializeField] private List<ModelIsland> _islands;

        public List<ModelIsland> Islands => _islands;

        public ModelIsland GetModelIsland(Islands.Data.Index island)
        {
            var model = _islands.Find((i) => i.Island == island);
            // A missing index logs an error and falls back to the first catalog entry. An empty
            // catalog makes that indexing throw.
            if (model == null)
            {
                Debug.LogErrorFormat("[{0}] can't find model with index == {1}\nReturn first island."
                    , GetType(), island);
                return _islands[0];
            }
            return model; 
        }

        public List<ModelIsland> GetModelsIsland(string quest)
        {
            // An exact string match; the result may be empty.
            var models = _islands.FindAll((i)=> i.QuestForOpen == quest);
            return models; 
        }

        public int GetMaxIslands()
        {
            return _islands.Count;
        }

        public int GetAnchor(Islands.Data.Index island)
        {
            var model = _islands.Find((i) => i.Island == island);
            // An unknown island gives anchor 0.
            return model?.Anchor ?? 0;
        }

        public List<int> GetAnchorsFromRegion(int region)
        {
            var anchors = new List<int>();
            var models = _islands.FindAll((i) => i.Region == region);
            foreach (var model in models)
            {
                var anchor = model.Anchor;
                // Several islands can share an anchor, so each anchor is kept once, in first-seen
                // order. Example: islands in the region with anchors 3, 3, 5 give [3, 5].
                if (anchors.Contains(anchor)) continue;
                anchors.Add(anchor);
            }

            return anchors;
        }

        public int GetRegion(int anchor)
        {
            // Only the first island found at this anchor supplies the region; an unknown anchor
            // logs and gives 0.
            var model = _islands.Find((i) => i.Anchor == anchor);
            if (model == null)
            {
                Debug.LogErrorFormat("[{0}] can't find island with anchor = {1}", GetType(), anchor);
                return 0;
            }

            return model.Region;
        }

        public List<PlaceIndex> GetIslandsFromAnchor(int anchor)
        {
            var ids = new List<PlaceIndex>();
            var models = _islands.FindAll((i) => i.Anchor == anchor);
            if (models.Count == 0)
            {
                Debug.LogErrorFormat("[{0}] can't find island with anchor = {1}", GetType(), anchor);
                return ids;
            }
            foreach (var island in models)
            {
                var open = island.Open;
                // Each entry starts with zero visits and the catalog's open flag.
                var point = new PlaceIndex(island.Island, open);
                
                ids.Add(point);
            }
            return ids;
        }

        public override void Clear()
        {
            _islands.Clear();
        }
    }
}
