/*
 * An empty Unity asset type that can be created from the "Survival" asset menu.
 */
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Survival/ResourcesDataBase", fileName = "ResourcesDataBase")]
    public class ResourcesDataBase : ScriptableObject
    {
    }
}
