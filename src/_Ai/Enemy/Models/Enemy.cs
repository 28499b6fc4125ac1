/*
 * Serializable enemy entry: uid, manager type, and a runtime-only unique uid that is never
 * serialized.
 */
using System;
using UnityEngine;

namespace Survival.Islands.Data
{
    [Serializable]
    public class Enemy
    {
        public string Uid;
        public Ai.Enemy.Models.TypeManager Type;
        [NonSerialized] [HideInInspector] public string UniqueUid;
    }
}
