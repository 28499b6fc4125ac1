/*
 * Holds serialized enemy stats and a ScriptableObject list of them. EnemyModels.Get finds the
 * entry whose Index matches the requested one by uid and level, and falls back to the first entry
 * after logging an error. EnemyFabric reads a model this way and each manager then keeps its own
 * clone.
 */
using System;
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;


namespace Survival.Ai.Enemy.Models
{
    [Serializable]
    public class EnemyModel
    {
        [HideInInspector]
        public string Header;
        
        public EnemyIndex Index;

        public float Scale;
        public float MovementSpeed;
        public float MaxHP;
        public float Armor;

        public float WalkRadius;
        public float WalkInterval;
        public float PlayerDetectionRadius;

        public float BulletSpeed;
        public float RangeSpitting;

        public float MinDamage;
        public float MaxDamage;
        public float AttackSpeed;
        public float AttackRange;

        public int Exp;
        public string ContainerId;

        public string MarkerIcon;


        public string Uid
        {
            // "uid.level" from EnemyIndex, unlike Index.Uid, which is the bare uid.
            get { return Index.ToString(); }
        }

        public EnemyModel Clone()
        {
            // Every field is copied into a new instance; Index is a class, so the clone shares the
            // same EnemyIndex object.
            return new EnemyModel
            {
                Header = Header,
                Index = Index,
                Scale = Scale,
                MovementSpeed = MovementSpeed,
                MaxHP = MaxHP,
                Armor = Armor,
                WalkRadius = WalkRadius,
                WalkInterval = WalkInterval,
                PlayerDetectionRadius = PlayerDetectionRadius,
                BulletSpeed = BulletSpeed,
                RangeSpitting = RangeSpitting,
                MinDamage = MinDamage,
                MaxDamage = MaxDamage,
                AttackSpeed = AttackSpeed,
                AttackRange = AttackRange,
                Exp = Exp,
                ContainerId = ContainerId,
                MarkerIcon = MarkerIcon
            };
        }
    }


    [CreateAssetMenu(menuName = "Enemy/EnemyDescriptions", fileName = "EnemyDescriptions")]
    public class EnemyModels : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_enemies")] [SerializeField]
        private List<EnemyModel> _enemies;

        public EnemyModel Get(EnemyIndex index)
        {
            // EnemyIndex's == operator compares uid and level, not references.
            var enemy = _enemies.Find(f => f.Index == index);

            if (enemy != null)
            {
                return enemy;
            }

            Debug.LogError("[EnemyModels] can't find EnemyModel with Index = " + index.ToString());
            // Unknown indexes get the first model; with an empty list this indexer throws
            // ArgumentOutOfRangeException.
            return _enemies[0];
        }

        public List<EnemyModel> GetAll()
        {
            // Returns the live list, not a copy.
            return _enemies;
        }

        public override void Clear()
        {
            _enemies.Clear();
        }
    }
}
