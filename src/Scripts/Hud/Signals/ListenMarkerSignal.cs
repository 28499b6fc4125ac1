/*
 * Zenject signal carrying a Marker that should be added to the HUD.
 */
using Zenject;
using Markers.Models;

namespace Markers.Signals
{
    public class ListenMarker : Signal<Marker, ListenMarker> {}
}
