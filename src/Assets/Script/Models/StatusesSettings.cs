/*
 * Asset holding status Settings and respawn options. Each Respawn pairs a RespawnType with the
 * health, hunger, thirst and dublon cost it applies, and GetRespawn returns the first entry of a
 * type from the regular respawn list.
 */
using System;
using System.Linq;
using Save;
using static Survival.Scales.Statuses.Status;
using UnityEngine;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/StatusesSettings", fileName = "StatusesSettings")]
    public class StatusesSettings : ScriptableObject
    {
        [Serializable]
        public class Respawn
        {
            public RespawnType Type;
            public float Health;
            public int Hunger;
            public int Thirst;
            public int DublonCost;
        }
        
        [SerializeField] private Settings[] _settings;
        [SerializeField] private Respawn[] _respawns;
        [SerializeField] private Respawn[] _paidRespawns;
        
        public            Settings[] Settings => _settings;
        
        public Respawn[] RespawnsSettings => _respawns;

        /// <summary>
        /// Only _respawns is searched. When no entry matches, an error naming the type is logged
        /// and null is returned, so callers must handle null.
        /// </summary>
        public Respawn GetRespawn(RespawnType type)
        {
            var list = _respawns.FirstOrDefault(x => x.Type == type);
            if (list == null)
            {
                Debug.LogErrorFormat("[{0}] can't find RespawnType.{1}", GetType(), type);
            }

            return list;
        }
    }
}
