/*
 * A serializable catalog row linking one island index to its region, anchor, starting open flag,
 * opening quest name and type.
 */
using System;
using Survival.Islands.Data;
using UnityEngine;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class ModelIsland
    {
        [HideInInspector] public string Header;
        public Islands.Data.Index Island;
        public int Region;
        public int Anchor;
        public bool Open;
        public string QuestForOpen;	
        public IslandTypes Type;
    }
}
