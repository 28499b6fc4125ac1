/*
 * A Unity asset holding a list of item uids, plus the Items catalogue that Get uses to turn a uid
 * into an Item.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Survival/ChristmasGifts", fileName = "ChristmasGifts")]
    public class ChristmasGifts : ScriptableObject
    {
        [SerializeField]
        private Items _items;

        public List<string> List = new List<string>();

        public Item Get(string uid)
        {
            return _items.Get(uid);
        }
    }
}
