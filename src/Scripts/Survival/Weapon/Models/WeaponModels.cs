/*
 * Weapon data. WeaponModel holds one weapon's stats, and WeaponModels is a downloadable
 * ScriptableObject asset that holds the list and looks entries up by Uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Helpers;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Weapon.Models {
    [Serializable]
    public class WeaponModel {
        public string Uid;
        public string Icon;
        public EType Type;
        public float Range;
        public int Rare;
        public float Durability;
        public float MinDamage;
        public float MaxDamage;
        public float TimeForAttack;
        public string Ammo;
        public WeaponModel () {
            
        }

        /// <summary>
        /// Copies every field into a new instance, so changes to the copy leave the stored model
        /// untouched; shared strings are immutable.
        /// </summary>
        public WeaponModel Clone () {
            return new WeaponModel {
                Uid = Uid,
                Icon = Icon,
                Range = Range,
                Type = Type,
                Rare = Rare,
                Durability = Durability,
                MinDamage = MinDamage,
                MaxDamage = MaxDamage,
                TimeForAttack = TimeForAttack,
                Ammo = Ammo
            };
        }
        
        public enum EType {
            Melee,
            LongRange
        }
    }
    
    [CreateAssetMenu (fileName = "WeaponModels", menuName = "Weapon/WeaponFromSheet")]
    public class WeaponModels : DownloadableScriptableObject {
        [FormerlySerializedAs("_weapons")]
        [SerializeField]
        private List<WeaponModel> _weapons;

        public WeaponModel Get (string uid) {
            // Returns the first model whose Uid matches, or null if none does. With duplicate
            // Uids, the earliest entry wins.
            return _weapons.FirstOrDefault(w => w.Uid == uid);
        }

        public override void Clear () {
            _weapons.Clear ();
        }
    }
}
