/*
 * Each engine tick, passes the joystick's pitch and yaw values to the map view as a flat offset,
 * along with the dummy object's transform.
 */
using Acme.Joys;
using Survival.Map;
using Survival.Views;
using UnityEngine;
using Zenject;

public class MapPanController : ITickable
{
    private readonly JoysPlayer _player;
    private readonly Dummy _dummy;
    private readonly MapPanView _view;
    
    public bool IsPaused => false;

    public MapPanController(MapPanView view, JoysPlayerSettings playerSettings, Dummy dummy)
    {
        _view = view;
        _player = playerSettings.Joys;
        _dummy = dummy;
    }

    public void Step()
    {
        // Pitch drives x and yaw drives z, and y stays zero, so panning never changes height.
        _view.Move(new Vector3(_player.Pitch.Value, 0f, _player.Yaw.Value), _dummy.transform);
    }

    public void Tick()
    {
        Step();
    }
}
