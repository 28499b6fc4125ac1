/*
 * Maps island types to map marker icons and scale, and falls back to a shared default when a type
 * has no entry.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Islands/IslandsMarkerData", fileName = "IslandMarkerData")]
    public class IslandMarkerData : ScriptableObject
    {
        [SerializeField]
        private MarkerData[] _markerData;

        public MarkerData GetMarkerData(IslandTypes type)
        {
            var marker = _markerData.FirstOrDefault(x => x.Type == type);
            return marker ?? MarkerData.Default;
        }
    }

    [Serializable]
    public class MarkerData
    {
        public IslandTypes Type;
        public string Icon;
        public string Marker;
        public IconScale Scale;


        /// <summary>
        /// Builds a new instance on each access, so callers may modify it; its Type keeps the
        /// enum's default value.
        /// </summary>
        public static MarkerData Default => new MarkerData()
        {
            Icon = "map_marter_modern_06",
            Scale = IconScale.Normal,
            Marker = "map_marter_modern_04",
        };

        public float ScaleFloat
        {
            get
            {
                // Only Large changes the scale, to 0.75; every other value gives 0.5.
                float result = 0.5f;
                switch (Scale)
                {
                    case IconScale.Large:
                        result = 0.75f;
                        break;
                }

                return result;
            }
        }
    }
}
