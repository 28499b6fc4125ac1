/*
 * Asset with the ingredients placed in the belt and backpack at start and the starting dublons;
 * the array properties return the serialized arrays themselves.
 */
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Survival/StartIngridients", fileName = "StartIngridients")]
    public class StartIngridients : ScriptableObject
    {
        [SerializeField] private Ingredient[] _belt;
        [SerializeField] private Ingredient[] _backpack;
        [SerializeField] private int _startDublons;

        public Ingredient[] Belt => _belt;

        public Ingredient[] Backpack => _backpack;

        public int StartDublons => _startDublons;
    }
}
