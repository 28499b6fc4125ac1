/*
 * Holds a serialized list of random item generators and picks one by weighted chance. Initialize
 * copies the entries flagged available into a second list, and the parameterless Get draws only
 * from that list, so Initialize must run first. The uid lookups search the full serialized list
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;
using System;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/Item Generator", fileName = "ItemGenerator")]
    public class ItemGenerator : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_generators")]
        [SerializeField] private List<PickableRandom> _generators;

        private List<PickableRandom> _generatorsAvailable;

        public void Initialize()
        {
            _generatorsAvailable = new List<PickableRandom>();

            foreach (PickableRandom random in _generators)
            {
                if (random.IsAvailable)
                {
                    _generatorsAvailable.Add(random);
                }
            }
        }

        public override void Clear()
        {
            _generators.Clear();
        }

        /// <summary>
        /// Single throws unless exactly one generator has this uid, whether it is available or not.
        /// </summary>
        public IPickable Get(string uid)
        {
            return _generators.Single(x => x.Uid == uid);
        }

        public IPickable Get()
        {
            float total = 0;

            foreach (PickableRandom elem in _generatorsAvailable)
            {
                total += elem.ChanceToSpawn;
            }

            // Roulette pick: with chances 1 and 3 the total is 4, and a roll of 2.5 misses [0,1)
            // and lands in [1,4), selecting the second. An empty list falls through to null.
            float rnd = UnityEngine.Random.Range(0, total);
            float acu = 0;

            foreach (PickableRandom elem in _generatorsAvailable)
            {
                if (rnd >= acu && rnd < acu + elem.ChanceToSpawn)
                {
                    return elem;
                }

                acu += elem.ChanceToSpawn;
            }

            return null;
        }

        public PickableRandom GetPickableRandom(string uid)
        {
            return _generators.Single(x => x.Uid == uid);
        }
    }
}
