/*
 * Identifies an enemy definition by uid and level, with Index and ToString giving "uid.level". ==
 * compares uid and level by value; two nulls are equal, a null and a non-null are not, and
 * UniqueUid takes no part in the comparison.
 */
using System;
using ModestTree;

namespace Survival.Ai.Enemy.Models
{
    [Serializable]
    public class EnemyIndex
    {
        public string Uid;
        public int Level;

        [UnityEngine.HideInInspector]
        public string UniqueUid;

        public EnemyIndex(string uid, int level)
        {
            Uid = uid;
            Level = level;
        }

        public string Index => Uid + "." + Level;

        public static bool operator ==(EnemyIndex x, EnemyIndex y)
        {
            if (Equals(x, null) || Equals(y, null))
            {
                return Equals(x, null) == Equals(y, null);
            }

            return x.Uid == y.Uid && x.Level == y.Level;
        }

        public static bool operator !=(EnemyIndex x, EnemyIndex y)
        {
            return !(x == y);
        }

        public string ToString()
        {
            return Index;
        }
    }
}
