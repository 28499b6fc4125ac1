/*
 * Holds the configurations of long-unlock containers, looked up by Uid.
 */
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;

namespace InteractionObjects.LongUnlock
{
    [CreateAssetMenu(menuName = "Survival/LongUnlock", fileName = "LongUnlock")]
    public class LongUnlockData : DownloadableScriptableObject
    {
        [SerializeField] private List<LongUnlock> _elements;

        public LongUnlock Get(string uid)
        {
            // Linear search. A missing Uid logs an error and returns null.
            var value = _elements.Find(e => e.Uid == uid);
            if (value != null) return value;
            Debug.LogErrorFormat("[{0}]\nCan't find long unblock object with uid = {1}", GetType(), uid);
            return null;
        }

        [System.Serializable]
        public class LongUnlock
        {
            public string Uid;
            public string Picture;
            /// <summary>
            /// Each entry becomes one storage slot, in order, and its Count is the quantity that
            /// slot must reach.
            /// </summary>
            public List<Item> Items;
            public TextKeys Keys;
            /// <summary>
            /// Dublons awarded when the unlock completes.
            /// </summary>
            public int Dublons;
        }

        [System.Serializable]
        public class Item
        {
            public string Uid;
            public int Count;
        }

        [System.Serializable]
        public class TextKeys
        {
            /// <summary>
            /// Localization keys, not display text.
            /// </summary>
            public string Header;
            public string Description;
            public string Button;
        }
    }
}
