/*
 * Designer-editable asset that holds a list of stories and looks one up by its identifier.
 */
using System.Collections.Generic;
using System.Linq;
using Stories.Models;
using UnityEngine;

namespace Stories.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Survival/Stories", fileName = "Stories")]
    public class Stories : ScriptableObject
    {
        [SerializeField] private List<Storie> _stories;

        public Storie GetStorie(string uid)
        {
            // Linear scan that returns the first story whose Uid matches; null when nothing
            // matches, and duplicates resolve to the earliest entry.
            return _stories.FirstOrDefault(s => s.Uid == uid);
        }
    }
}
