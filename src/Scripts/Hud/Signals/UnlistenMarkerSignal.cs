/*
 * Zenject signal carrying a Marker that should be removed from the HUD.
 */
using Zenject;
using Markers.Models;

namespace Markers.Signals
{
    public class UnlistenMarker : Signal<Marker, UnlistenMarker> {}
}
