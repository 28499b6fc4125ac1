/*
 * Holds an inspector-configured list of vehicles, each with an id, a prefab, a waypoint prefab and
 * a start speed, and looks entries up by Uid. Path steps through a list of points one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Ai.Vehicles
{
	 [CreateAssetMenu(menuName = "Enemy/Vehicle", fileName = "Vehicles")]
	public class ModelVehicles : ScriptableObject
	{
		[FormerlySerializedAs("_vehicles")]
		[SerializeField]
		private Vehicle[] _vehicles;

		public Vehicle[] GetAll()
		{
			return _vehicles;
		}

		public GameObject GetModel(string uid)
		{
			// SingleOrDefault throws when two entries share a Uid.
			return _vehicles.SingleOrDefault(f => f.Uid == uid).Prefab;
		}

		public GameObject GetWaypoints(string uid)
		{
			var tmp = _vehicles.SingleOrDefault(f => f.Uid == uid);

			return tmp?.Path;
		}

		public float GetSpeed(string uid)
		{
			var tmp = _vehicles.SingleOrDefault(f => f.Uid == uid);

			// Returns 0 when no entry matches the uid.
			return tmp?.StartSpeed ?? 0f;
		}

		[System.Serializable]
		public class Vehicle
		{
			public string Uid;
			public GameObject Prefab;
			public GameObject Path;
			public float StartSpeed;
		}
	}

	[System.Serializable]
	public class Path
	{
		public List<Vector3> _points;
		private int _currenWayPoint;
		private bool _endPath;

		public void Initialiaze()
		{
			_currenWayPoint = 0;
		}

		public Vector3 GetNextPoint()
		{
			// The index is incremented before the read, so after Initialiaze the first point
			// returned is index 1; with four points EndPath turns true once index 3 is returned.
			_currenWayPoint++;
			_endPath = (_currenWayPoint >= _points.Count - 1);
			return _points[_currenWayPoint];
		}

		public int GetCurrentPoint()
		{
			return _currenWayPoint;
		}

		public bool EndPath()
		{
			return _endPath;
		}

		public Vector3 GetPoint(int index)
		{
			return _points[index];
		}
	}

}
