/*
 * Base panel for a map location. It exposes the location's marker sprite, the world position of
 * its prefab transform and an animator toggle. Subclasses supply the Uid and may override Listen
 * to wire a button.
 */
using System;
using Acme.Gui.Abstractions;
using UnityEngine;

namespace Survival.Map
{
    public abstract class LocationView : AbstractPanel
    {
        [SerializeField]
        private Sprite _markerSprite;
        [SerializeField]
        private Transform _prefab;
        [SerializeField]
        private Animator _canvasAnimator;

        public Sprite MarkerSprite => _markerSprite;
        public abstract string Uid { get; }

        public Vector3 GetPosition()
        {
            return _prefab.position;
        }

        public virtual void Listen(Action action)
        {
        }

        public void SetState(bool state)
        {
            _canvasAnimator.SetBool("IsEnabled", state);
        }
    }
}
