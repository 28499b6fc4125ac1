/*
 * Creates vehicles from the ModelVehicles config, keeps them by id and routes signals to them. The
 * constructor subscribes to destroy, pause, management and game-pause signals. Those handlers look
 * the vehicle up by name and do nothing for unknown ids. CreateRaft builds a VehicleManager from a
 * prefab instance, a waypoint Path and a start speed, then registers it. VehicleChanges carries
 * the edits that a management signal applies.
 */
using System.Collections.Generic;
using Construct.Controllers;
using Construct.Model;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Acme.Gui.Signals;

namespace Survival.Ai.Vehicles
{
	public class VehiclesSpawingManager
	{
		/// <summary>
		/// Each constructor sets the fields it does not take to 0, false or null, which
		/// OnManagement treats as no change.
		/// </summary>
		public class VehicleChanges
		{
			public float SpeedChange;
			public bool RemoveAllPassangers;
			public GameObject PassangerForRemove;

			public VehicleChanges(GameObject passanger)
			{
				SpeedChange = 0;
				RemoveAllPassangers = false;
				PassangerForRemove = passanger;
			}

			public VehicleChanges(float speedChange)
			{
				SpeedChange = speedChange;
				RemoveAllPassangers = false;
				PassangerForRemove = null;
			}

			public VehicleChanges(float speedChange, bool removeAllPassangers)
			{
				SpeedChange = speedChange;
				RemoveAllPassangers = removeAllPassangers;
				PassangerForRemove = null;
			}

			public VehicleChanges(bool removeAllPassangers)
			{
				SpeedChange = 0;
				RemoveAllPassangers = removeAllPassangers;
				PassangerForRemove = null;
			}
		}
		private readonly DiContainer _di;
		private readonly ModelVehicles _modelVehicles;
		private readonly VehicleDestroy _vehicleDestroy;
		private readonly VehiclePause _vehiclePause;
		private readonly VehicleManagement _vehicleManagement;
		private readonly Pause _pause;
		private readonly Builder _builder;

		private Dictionary<string, VehicleManager> _vehicles;
		private Transform _parent;

		public VehiclesSpawingManager(DiContainer di, ModelVehicles modelVehicles, VehicleDestroy vehicleDestroy, VehiclePause vehiclePause,
			VehicleManagement vehicleManagement, Pause pause, Builder builder)
		{
			_di = di;
			_modelVehicles = modelVehicles;
			_vehicleDestroy = vehicleDestroy;
			_vehiclePause = vehiclePause;
			_vehicleManagement = vehicleManagement;
			_pause = pause;
			_builder = builder;

			_vehicles = new Dictionary<string, VehicleManager>();
			_parent = new GameObject("Vehicles").transform;
			_pause = pause;

			Listen();
		}

		private void Listen()
		{
			_vehicleDestroy.Listen(OnDestroy);
			_vehiclePause.Listen(OnPause);
			_vehicleManagement.Listen(OnManagement);
			_pause.Listen(OnGamePause);
		}

		public VehicleManager CreateRaft(string id)
		{
			var vehicleManager = CreateVehicle(id);

			// A new vehicle is built on every call, but an id that is already registered keeps its
			// first manager; the new manager is returned without being tracked by the signal
			// handlers.
			if (!_vehicles.ContainsKey(id))
			{
				_vehicles.Add(id, vehicleManager);
			}

			return vehicleManager;
		}

		public bool IsVehicleAlreadyInGame(string idVehicle)
		{
			return _vehicles.ContainsKey(idVehicle);
		}

		private VehicleManager CreateVehicle(string uid)
		{
			var gameObject = _di.InstantiatePrefab(_modelVehicles.GetModel(uid));
			gameObject.SetActive(true);

			gameObject.transform.SetParent(_parent);
			gameObject.tag = "Vehicle";
			gameObject.layer = 17;

			// The waypoints are the world positions of the path prefab's children, in child order.
			var path = CreateWayPointsFromPrefabChildren(_modelVehicles.GetWaypoints(uid));

			var speed = _modelVehicles.GetSpeed(uid);

			// BigRaft waypoints shift along x by the builder's recommended distance minus 6; with
			// a distance of 10, every point moves 4 units toward negative x.
			if (uid == "BigRaft")
			{
				for (var i = 0; i < path._points.Count; i++)
					path._points[i] = path._points[i] - new Vector3(_builder.GetRecommenedDistance() - 6f, 0, 0);
			}

			var manager = new VehicleManager();

			manager.Initialiaze(uid, gameObject, path, speed);

			// Injected dependencies are filled only after Initialiaze has run.
			_di.Inject(manager);

			return manager;
		}

		private Path CreateWayPointsFromPrefabChildren(GameObject path)
		{
			var gameObject = _di.InstantiatePrefab(path);
			var _path = new Path();

			_path._points = new List<Vector3>();

			for (var i = 0; i < gameObject.transform.childCount; i++)
			{
				_path._points.Add(gameObject.transform.GetChild(i).transform.position);
			}

			// The temporary instance is needed only to read the child positions and is destroyed
			// once they are copied.
			Object.Destroy(gameObject);

			return _path;
		}

		private void OnDestroy(string vehName)
		{
			VehicleManager vehicle;

			if (!_vehicles.TryGetValue(vehName, out vehicle))
				return;
			// The manager is torn down before removal, so later signals for this name are ignored.
			vehicle.DestroyManager();

			_vehicles.Remove(vehName);
		}

		private void OnPause(string vehName, float time)
		{
			VehicleManager vehicle;

			if (!_vehicles.TryGetValue(vehName, out vehicle))
				return;

			vehicle.OnVehiclePause(time);
		}

		private void OnManagement(string vehName, VehicleChanges values)
		{
			VehicleManager vehicle;
			if (!_vehicles.TryGetValue(vehName, out vehicle))
				return;

			// Changes apply in a fixed order: remove all passengers, then change the speed, then
			// remove a single passenger.
			if (values.RemoveAllPassangers)
				vehicle.RemoveAllPassengers();

			if (values.SpeedChange != 0)
				vehicle.ChangeSpeed(values.SpeedChange);

			if (values.PassangerForRemove != null)
				vehicle.RemovePassanger(values.PassangerForRemove);
		}

		private void OnGamePause(bool isPause)
		{
			foreach (var element in _vehicles)
			{
				var vehicle = element.Value;

				if (isPause)
					vehicle.OnVehiclePause();
				else
					vehicle.OnVehicleResume();
			}
		}
	}
}
