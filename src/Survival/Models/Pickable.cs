/*
 * Serializable item source set up in the inspector, with a name that doubles as its uid, an icon,
 * a special flag and a fixed set of item entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Models
{
    [System.Serializable]
    public class Pickable : IPickable
    {
        [SerializeField] private string _name;
        [SerializeField] private string _icon;
        [SerializeField] private bool _special;
        [SerializeField] private ItemEntry[] _items;

        public string Icon
        {
            get { return _icon; }
        }

        public string Uid
        {
            get { return _name; }
        }

        public bool Special
        {
            get { return _special; }
        }

        /// <summary>
        /// Hands out the serialized array itself.
        /// </summary>
        public IEnumerable<IItemEntry> GetEntries()
        {
            return _items;
        }
    }
}
