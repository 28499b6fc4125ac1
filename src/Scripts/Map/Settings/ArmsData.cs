/*
 * Asset listing tool entries. Get returns the entry whose Name matches and throws if none or more
 * than one match.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/ArmsData", fileName = "ArmsData")]
    public class ArmsData : ScriptableObject
    {
        [FormerlySerializedAs("list")]
        public Tools[] List;

        public Tools Get(string name)
        {
            return List.Single(x => x.Name == name);
        }
    }
}
