/*
 * Downloadable ScriptableObject asset that holds the list of interaction objects and looks one up
 * by its Uid.
 */
namespace InteractionObjects.Model
{
    using System.Collections.Generic;
    using Survival.Models;
    using UnityEngine;
    using UnityEngine.Serialization;

    [CreateAssetMenu(menuName = "Survival/InteractionObjects", fileName = "InteractionObjects")]
    public class InteractionObjectsModel : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_objects"), SerializeField]
        private List<InteractionObject> _objects;

        public InteractionObject Get(string uid)
        {
            InteractionObject result = _objects.Find(x => x.Uid == uid);
            
            if (result != null)
                return result;
            
            // When no entry matches, the miss is logged as an error and the first entry is
            // returned instead of null. With an empty list, _objects[0] throws.
            Debug.LogError($"Interactable Object {uid} not found!");
            return _objects[0];
        }
    }
}
