/*
 * Marks a window by a serialized uid and reports whether it is active in the hierarchy. It calls
 * the one callback registered with Listen whenever the object is enabled or disabled. Listen
 * replaces any earlier callback, and Unlisten clears it.
 */
using System;
using UnityEngine;
using InteractableInterface.Interfaces;
using Object = UnityEngine.Object;
 
namespace InteractableInterface.StandartView
{
    public class InteractableWindow : MonoBehaviour, IInteractableWindow
    {
        [SerializeField] private string _uid;
        
        public string WindowUid => _uid;
        public bool IsActive => gameObject.activeInHierarchy;

        private Transform _parent;

        private Action _updateState;

        public void Listen(Action onUpdate)
        {
            _updateState = onUpdate;
        }

        public void Unlisten()
        {
            _updateState = null;
        }


        private void OnEnable()
        {
            // Enables or disables before Listen, or after Unlisten, go unreported.
            if (_updateState != null)
            {
                _updateState();
            }
        }

        private void OnDisable()
        {
            if (_updateState != null)
            {
                _updateState();
            }
        }
    }
}
