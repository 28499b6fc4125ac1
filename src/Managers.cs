/*
 * Asset mapping enemy uids to the manager type that controls them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Islands.Data.Enemies
{
    [CreateAssetMenu(menuName = "Enemy/Managers", fileName = "Managers")]
    public class Managers : ScriptableObject
    {
        [SerializeField]
        private EnemyManagerData[] _enemiesManagersData;

        public EnemyManagerData Get(string uid)
        {
            // Searches a fresh list copy; a missing uid is logged and returns null.
            var result = GetEnemiesManagers().Find(m => m.Uid == uid);
            if (result == null)
                Debug.LogError(
                    "[Survival.Islands.Data.Enemies.Managers] can't find manager for enemy with uid = " + uid +
                    ".\nAnd return null.");
            return result;
        }

        /// <summary>
        /// Copies the array into a new list on every call.
        /// </summary>
        public List<EnemyManagerData> GetEnemiesManagers()
        {
            return _enemiesManagersData.ToList();
        }
    }

    [Serializable]
    public class EnemyManagerData
    {
        public string Uid;
        public TypeManager Manager;
    }
}
