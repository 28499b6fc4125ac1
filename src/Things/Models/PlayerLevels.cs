/*
 * A Unity asset with one entry per player level, giving hit points and experience.
 */
using System;
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Survival/PlayerLevels", fileName = "PlayerLevels")]
    public class PlayerLevels : ScriptableObject
    {
        [Serializable]
        public class Level
        {
            public int HitPoints;
            public int Expirience;
        }

        public Level[] Levels = new Level[0];
    }
}
