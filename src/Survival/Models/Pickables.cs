/*
 * Asset holding a fixed list of pickables; Get returns the one with the given uid, null when none
 * matches, and throws if several share it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Pickables", fileName = "Pickables")]
    public class Pickables : ScriptableObject
    {
        [SerializeField] private Pickable[] _pickables;

        public IPickable Get(string uid)
        {
            return _pickables.SingleOrDefault(x => x.Uid == uid);
        }
    }
}
