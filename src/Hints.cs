/*
 * Hint list asset; Initialize must run before Get, since Get reads the ordered array of visible
 * hint uids that Initialize builds.
 */
using System;
using System.Linq;
using Survival.Models;
using UnityEngine;

namespace Survival.Hints
{
    [Serializable]
    public class Hint
    {
        public string Uid;
        public int Order;

        public bool Visible;
    }

    [CreateAssetMenu(menuName = "Survival/Hints", fileName = "Hints")]
    public class Hints : DownloadableScriptableObject
    {
        [SerializeField]
        private Hint[] _hints;

        private string[] _orderedHints;

        public void Initialize()
        {
            // Hidden hints are dropped and the rest sorted by Order.
            _orderedHints = _hints.Where(x => x.Visible).OrderBy(x => x.Order).Select(x => x.Uid).ToArray();
        }

        public string Get(int index)
        {
            // Modulo wraps a non-negative index: with 3 visible hints, index 4 gives the second.
            int ind = index % _orderedHints.Length;

            return _orderedHints[ind];
        }
        public string GetRandom()
        {
            // Draws over all hints, visible or not, then wraps through Get onto the visible list.
            int ind = UnityEngine.Random.Range(0, _hints.Length);
            return Get(ind);
        }
    }
}
