/*
 * A serializable record of where the player is: a position state plus an island and an anchor. A
 * new instance starts in the anchor state at anchor 1, with the island left at its default.
 */
using System;
using UnityEngine;
using Survival.Islands.Data;
using Island = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.Data
{
    [System.Serializable]
    public class PlayerPosition
    {
        public Position State;
        public Island Island;
        public int Anchor;

        public PlayerPosition()
        {
            State = Position.Anchor;
            Anchor = 1;
        }

        public override string ToString()
        {
            return string.Format("State = {0}, Island = {1}, Anchor = {2}", State, Island, Anchor);
        }
        
        
    }
}
