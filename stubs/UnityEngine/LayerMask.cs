// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers; names kept in a table (stand-in setting).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        // The project's layers whose numbers the game's code writes as constants (Builder: Station 19, HighStructure 25;
        // a zombie commando walks over its own layer and the raft's floor: 10 and 18; the fishing line passes the
        // player's own layer: 29); other names get the next free number from 8 on.
        private static readonly Dictionary<string, int> _extra = new Dictionary<string, int> { ["Station"] = 19, ["HighStructure"] = 25, ["Enemy"] = 10, ["Foundation"] = 18, ["Player"] = 29 };

        [SerializeField] private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(Names, layerName);
            if (i >= 0) return i;
            if (string.IsNullOrEmpty(layerName)) return -1;
            if (!_extra.TryGetValue(layerName, out i))
            {
                for (i = 8; _extra.ContainsValue(i); i++)
                {
                }

                _extra[layerName] = i;
            }

            return i;
        }

        public static string LayerToName(int layer)
        {
            if (layer >= 0 && layer < Names.Length) return Names[layer];
            foreach (var p in _extra)
            {
                if (p.Value == layer) return p.Key;
            }

            return "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }

            return mask;
        }
    }
}
