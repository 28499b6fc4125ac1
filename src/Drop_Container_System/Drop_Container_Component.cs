/*
 * Marks an object as a drop container with a uid and type. It raises OnDestroy when disabled and
 * then drops all subscribers.
 */
using System;
using UnityEngine;

namespace DropContainers
{
    [Serializable]
    public class DropContainerComponent : MonoBehaviour
    {
        public String Uid;
        public TypeDropContainers TypeDropContainers;


        /// <summary>
        /// Starts as an empty delegate so invoking it needs no null check.
        /// </summary>
        public event Action OnDestroy = () => { };

        private void OnDisable()
        {
            OnDestroy();
            // Subscribers are cleared after firing, so re-enabling and disabling the object does
            // not notify them again.
            OnDestroy = () => { };
        }
    }
}
