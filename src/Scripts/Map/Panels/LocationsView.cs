/*
 * Keeps the map markers passed to Listen and wires each one to report its uid. It also shows,
 * hides or unwires all of them together.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;

namespace Survival.Map
{
    public class LocationsView : AbstractPanel
    {
        private List<MarkerView> _markers;

        public void Listen(Action<string> onMarker, List<MarkerView> markers)
        {
            _markers = markers;

            foreach (var marker in _markers)
            {
                marker.Listen(onMarker);
            }
        }

        /// <summary>
        /// Relies on Listen having stored the marker list first; before that, _markers is null.
        /// </summary>
        public override void Unlisten()
        {
            foreach (var marker in _markers)
            {
                marker.Unlisten();
            }
        }

        public void ShowMarkers(bool state)
        {
            foreach (var m in _markers)
            {
                m.Show(state);
            }
        }
    }
}
