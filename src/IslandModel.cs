/*
 * Serializable runtime state of one island: its address, type and world position, plus lists of
 * its enemies, its drop containers with their slots, and its trash with slots.
 */
using System;
using System.Collections.Generic;
using DropContainers;
using Survival.Ai.Enemy.Models;
using UnityEngine;
using DefaultNamespace.Survival.Islands;

namespace Survival.Islands.Data
{

    [Serializable]
    public class IslandModel
    {
        public Index Index;
        public string id;
        public IslandTypes IslandType;
        public Vector3 Position;

        public List<EnemyIndex> Enemies;
        public List<DropContainersForIsland> Containers;
        public List<TrashForIsland> Trash;

        public int TimerId;
        public bool InMoving;

        /// <summary>
        /// Starts the three lists empty so callers can add to them without null checks; id, TimerId
        /// and InMoving keep their defaults.
        /// </summary>
        public IslandModel(IslandTypes islandType, Index index, Vector3 position)
        {
            Index = index;
            IslandType = islandType;
            Position = position;

            Enemies = new List<EnemyIndex>();
            Containers = new List<DropContainersForIsland>();
            Trash = new List<TrashForIsland>();
        }

        public string GetDescription()
        {
            return IslandType.ToString();
        }
    }
}
