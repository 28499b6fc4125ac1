/*
 * Stores per-anchor requirement lists as a downloadable ScriptableObject asset and returns the
 * first requirement set for an anchor, falling back to the first anchor's entry when the anchor is
 * not listed.
 */
using System;
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data 
{
    [CreateAssetMenu(menuName = "Islands/AnchorRequired", fileName = "AnchorRequired")]
    public class AnchorRequired : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_anchors")] 
        [SerializeField] private List<AnchorRequiredModel> _anchors;
        
        public AnchorRequiredModel.Requirement GetRequirements(int anchor)
        {
            // For example, if anchor 7 is not listed, the result is the first requirement of the
            // list's first entry; the list and the requirement lists used must not be empty.
            var find = _anchors.Find(a => a.Uid == anchor);
            return find == null ? _anchors[0].Requirements[0] : find.Requirements[0];
        }
        
        public override void Clear()
        {
            _anchors.Clear();
        }
    }

    [Serializable] 
    public class AnchorRequiredModel
    {
        /// <summary>
        /// Anchor number matched by GetRequirements.
        /// </summary>
        public int Uid;
        public List<Requirement> Requirements;

        /// <summary>
        /// One requirement set; only element 0 of Requirements is ever returned.
        /// </summary>
        [Serializable]
        public class Requirement
        {
            public string Uid;
            public bool IsConstructions;
            public bool IsCost;
            public int Count;
            public int Food;
            public int Water;
        }
    }
}
