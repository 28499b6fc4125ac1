using Survival.Helpers;
using Survival.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Scales.DataBase
{
    [CreateAssetMenu(menuName = "Survival/CharacteristicsData", fileName = "CharacteristicsData")]
    public class CharacteristicsData : DownloadableScriptableObject
    {
        [SerializeField]
        private List<CharacteristicData> _characteristics;

        /// <summary>
        /// Returns a copy, so callers may change Value and CommonRange without altering the asset.
        /// An unknown uid logs an error and yields null.
        /// </summary>
        public CharacteristicData Get(string uid)
        {
            CharacteristicData result = _characteristics.Find(c => c.Uid == uid);
            if (result != null)
            {
                return result.Clone();
            }
            Debug.LogErrorFormat("[{0}] characteristic with uid ='{1}' not found!\n", GetType(), uid);
            return null;
        }
    }

    [Serializable]
    public class CharacteristicData
    {
        public string Uid;
        public int Value;
        public bool NotRange;
        public Range CommonRange;
        public List<RangeName> Intervals;

        /// <summary>
        /// Deep copy: the ranges are cloned too. Intervals and CommonRange must not be null here.
        /// </summary>
        public CharacteristicData Clone()
        {
            var ranges = new List<RangeName>();
            foreach (var r in Intervals)
            {
                ranges.Add(r.Clone());
            }

            return new CharacteristicData()
            {
                Uid = Uid,
                Value = Value,
                NotRange = NotRange,
                CommonRange = CommonRange.Clone(),
                Intervals = ranges
            };
        }
    }

    [Serializable]
    public class RangeName : Range
    {
        public string Name;

        public RangeName(string name, int min, int max) : base(min, max)
        {
            Name = name;
        }

        /// <summary>
        /// Gives a separate object, so edits to the copy leave the asset's interval untouched.
        /// </summary>
        public RangeName Clone()
        {
            return new RangeName(Name, Min, Max);
        }
    }
}
