/*
 * Implements the map panel contract and keeps a list of locations, from which Find picks the one
 * whose uid matches.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Joys;
using Survival.Controllers;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Survival.Map
{
    public class IslandsManager : IPanel
    {
        private CameraShot _currentShot;

        private readonly TimelineAsset[] _timelineAssets;
        private readonly PlayableDirector _playableDirector;
        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly Dummy _dummy;
        private readonly PlayerManager _playerManager;
        private readonly JoysPlayer _joys;
        private readonly MarkerManager _locations;

        private readonly List<ILocation> _panels = new List<ILocation>();

        /// <summary>
        /// The setter is private.
        /// </summary>
        public string Uid { get; private set; }

        public void Attach(Transform parent)
        {
        }

        public void Detach()
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        private ILocation Find(string search)
        {
            // Single throws InvalidOperationException when no location or more than one location
            // matches. MarkerManager's lookup uses List.Find instead, which returns null.
            return _panels.Single(x => x.Uid == search);
        }
    }
}
