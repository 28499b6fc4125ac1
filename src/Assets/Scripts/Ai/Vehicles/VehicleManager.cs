/*
 * Drives a vehicle object along a Path through its VehicleMove component and tracks the passengers
 * riding it. Initialiaze must run before any other call. StartMove then hands the passengers to
 * the mover, places the vehicle on the first path point and starts a chain: each arrival fires a
 * signal and requests the next point until the path ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Signals;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using Zenject;

namespace Survival.Ai.Vehicles {
    public class VehicleManager {
        [Inject] private VehicleArrivedToPoint _arrivedToPoint;

        protected List<Passanger> _enemiesOnBoard;
        protected Path _path;
        protected GameObject _model;
        protected string _uid;
        protected VehicleMove _move;

        public void Initialiaze(string uid, GameObject model, Path path, float speed) {
            _move = model.GetComponent<VehicleMove>();
            _model = model;
            _path = path;
            _uid = uid;
            _move.Speed = speed;
            _enemiesOnBoard = new List<Passanger>();
        }

        public void SetPassenger(GameObject passenger, Vector3 relativePlace) {
            _enemiesOnBoard.Add(new Passanger(passenger, relativePlace));
        }

        public void SetPassenger(GameObject passenger) {
            SetPassenger(passenger, Vector3.zero);
        }

        public void RemoveAllPassengers() {
            _enemiesOnBoard.Clear();
        }

        public void RemovePassanger(GameObject enemy) {
            // An unknown object is ignored, but SingleOrDefault throws if the same object was
            // added more than once.
            var passanger = _enemiesOnBoard.SingleOrDefault(x => x.Obj == enemy);
            if (passanger != null) {
                _enemiesOnBoard.Remove(passanger);
            }
        }

        public void ChangeSpeed(float value) {
            _move.Speed = value;
        }

        public void SetSpeed(float value) {
            _move.Speed = value;
        }

        public void StartMove() {
            _move.Initialiaze(_enemiesOnBoard);
            _path.Initialiaze();
            // Point 0 is the starting position; the first move targets whatever GetNextPoint
            // returns after Path.Initialiaze.
            _move.SetPosition(_path.GetPoint(0));
            NextPoint();
        }

        private void NextPoint() {
            _move.MoveTo(_path.GetNextPoint(), OnEndPoint);
        }

        /// <summary>
        /// The mover calls this on arrival. The signal carries the vehicle uid and the reached
        /// point, and it fires for the last point too before the vehicle stops.
        /// </summary>
        private void OnEndPoint() {
            _arrivedToPoint.Fire(_uid, _path.GetCurrentPoint());
            if (_path.EndPath()) {
                _move.Stop();
            } else {
                NextPoint();
            }
        }


        public void OnVehiclePause(float time) {
            Debug.Log("PAUSE");
            _move.Pause(time);
        }

        public void OnVehiclePause() {
            Debug.Log("PAUSE");
            _move.Pause();
        }

        public void OnVehicleResume() {
            _move.Resume();
        }

        public void DestroyManager() {
            // Destroys the vehicle object given to Initialiaze; the passenger list is left as it
            // is.
            UnityEngine.Object.Destroy(_model);
        }


        public class Passanger {
            public GameObject Obj;
            /// <summary>
            /// Offset of the passenger from the vehicle; SetPassenger without one uses zero.
            /// </summary>
            public Vector3 RelativePlace;

            public Passanger(GameObject obj, Vector3 relativePlace) {
                Obj = obj;
                RelativePlace = relativePlace;
            }
        }
    }
}
