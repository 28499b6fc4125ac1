/*
 * Creates map markers for drop containers and announces each one through the listen-marker signal.
 * It keeps the markers in a list so a container's marker index can be looked up later. Clicking a
 * marker fires the pickup signal with its own container. When a container is destroyed, its marker
 * is unannounced and removed from the list.
 */
using System.Collections.Generic;
using Markers.Models;
using Markers.Signals;
using UnityEngine;
using Zenject;

namespace Installers
{
    public class MarkerInstaller : IInitializable
    {
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly OnPickupDropContainer _onPickupDropContainer;
        
        /// <summary>
        /// Holds the markers in creation order, minus those whose containers have been destroyed.
        /// GetMarkerIndex reports positions in this list.
        /// </summary>
        private readonly List<Marker> _markers = new List<Marker>();
        
        public MarkerInstaller(ListenMarker listenMarker, UnlistenMarker unlistenMarker,
            OnPickupDropContainer onPickupDropContainer)
        {
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _onPickupDropContainer = onPickupDropContainer;
        }

        public void Initialize()
        {
        }

        public void CreateMarkers(List<DropContainers.DropContainerComponent> pickables, bool withArrow)
        {
            var size = 5;
            for (var i = 0; i < pickables.Count; i++)
            {
                var pickable = pickables[i].gameObject;
                // This is a per-iteration copy for the click callback. A C# for-loop variable is
                // shared by all closures, so capturing i would leave every callback with i ==
                // pickables.Count and an out-of-range index.
                var j = i;
                // The first argument is the container's instance ID as text, the same string
                // GetMarkerIndex compares against each marker's Uid.
                var droppable = new Marker($"{pickable.GetInstanceID()}", "icon_box",
                    pickable.transform.position + Vector3.up * 0.5f, size,
                    Color.white, Color.white, false, true, false, () =>
                    {
                        _onPickupDropContainer.Fire(pickables[j]);
                    }, false);
                if (withArrow)
                {
                    droppable.WithArrow = true;
                    droppable.ArrowSize = 1;
                    // Tutorial ids are numbered from 1, so the first container gets
                    // "TutorialDrop1".
                    droppable.SupportUid = "TutorialDrop" + (i + 1);
                }
                _listenMarker.Fire(droppable);
                _markers.Add(droppable);
                // Destroying a container shifts the later markers down. For example, with [A, B,
                // C], destroying B moves C from index 2 to 1.
                pickables[i].OnDestroy += () =>
                {
                    _unlistenMarker.Fire(droppable);
                    _markers.Remove(droppable);
                };
            }
        }

        /// <summary>
        /// Returns the marker's position in _markers, or -1 when no marker's Uid matches the
        /// container's instance ID.
        /// </summary>
        public int GetMarkerIndex(DropContainers.DropContainerComponent drop)
        {
            if (_markers == null)
            {
                return -1;
            }
            var foundMarker = _markers.Find(x => x.Uid == $"{drop.gameObject.GetInstanceID()}");
            if (foundMarker == null)
            {
                return -1;
            }
            return _markers.IndexOf(foundMarker);
        }

        /// <summary>
        /// Fires the unlisten signal for every marker still held, but leaves the list itself
        /// unchanged.
        /// </summary>
        private void Dispose()
        {
            for (var i = 0; i < _markers.Count; i++)
            {
                _unlistenMarker.Fire(_markers[i]);
            }
        }
    }
}
