/*
 * Declares Zenject vehicle signals, each keyed by a string. Arrival adds an int, pause adds a
 * float, destroy adds nothing, and management adds a VehicleChanges value.
 */
namespace Survival.Signals
{
    using Zenject;
    using UnityEngine;
    using Survival.Ai.Vehicles;

    public class VehicleArrivedToPoint : Signal<string, int, VehicleArrivedToPoint>
    {
    }

    public class VehiclePause : Signal<string, float, VehiclePause>
    {
    }

    public class VehicleDestroy : Signal<string, VehicleDestroy>
    {
    }

    public class VehicleManagement : Signal<string, VehiclesSpawingManager.VehicleChanges, VehicleManagement>
    {
    }
}
