/*
 * Moves a vehicle between points with DOTween and carries its passengers along. MoveTo tweens at a
 * constant Speed, and Pause and Resume hold and continue that tween. A MoveTo issued while paused
 * is deferred until Resume. LateUpdate ends a timed pause and, while the vehicle is moving, snaps
 * each passenger to the vehicle position plus its RelativePlace.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Survival.Ai.Vehicles
{
	public class VehicleMove : MonoBehaviour
	{
		[HideInInspector]
		public float Speed;

		private List<VehicleManager.Passanger> _passangers;

		private float _pauseTime;

		private TypeVehicleMovement _process;

		private Vector3 _pausePoint;
		private Action _pauseOnEnd;
		private bool _needPauseNextMove;

		public enum TypeVehicleMovement { Move, Stop, Pause }

		

		public void Initialiaze(List<VehicleManager.Passanger> passangers)
		{
			_passangers = passangers;
			_process = TypeVehicleMovement.Stop;
		}

		public void SetPosition(Vector3 point)
		{
			transform.position = point;
		}

		public void MoveTo(Vector3 point, Action OnEndMove)
		{
			// A paused vehicle remembers only the latest target and callback, so a later call
			// overwrites an earlier one.
			if (_process == TypeVehicleMovement.Pause)
			{
				_needPauseNextMove = true;
				_pausePoint = point;
				_pauseOnEnd = OnEndMove;
				return;
			}

			_process = TypeVehicleMovement.Move;

			// distance.
			var distance = (point - transform.position).magnitude;

			// The duration keeps the speed constant: 12 units at Speed 4 gives a 3 second tween.
			var duration = distance / Speed;

			transform.DOMove(point, duration).OnComplete(OnEndMove.Invoke);

			// Targets below y = 0 also shrink the vehicle to 0.1 scale over the first half of the
			// move.
			if (point.y < 0f)
				transform.DOScale(0.1f, duration / 2f);
		}

		public void LookAt(Vector3 point)
		{
			// distance.
			var distance = (point - transform.position).magnitude;

			var duration = distance / Speed;

			transform.DOLookAt(point, duration);
		}

		private void LateUpdate()
		{
			// A nonzero _pauseTime is the absolute time at which a timed pause ends; until then
			// nothing else here runs, including passenger updates.
			if (_pauseTime != 0)
			{
				if (_pauseTime <= Time.time)
				{
					_pauseTime = 0;
					Resume();
				}
				else
				{
					return;
				}
			}

			if (_process == TypeVehicleMovement.Pause || _process == TypeVehicleMovement.Stop || _passangers == null)
				return;

			foreach (var passanger in _passangers)
			{
				if (passanger != null && passanger.Obj != null)
					passanger.Obj.transform.position = transform.position + passanger.RelativePlace;
			}
		}

		public void Stop()
		{
			// Unity's overloaded null check is true for destroyed objects, so calls that arrive
			// after destruction are ignored.
			if (this == null || gameObject == null)
				return;

			transform.DOKill();
			_process = TypeVehicleMovement.Stop;
		}

		public void Pause()
		{
			if (this == null || gameObject == null)
				return;

			transform.DOPause();
			_process = TypeVehicleMovement.Pause;
		}

		public void Pause(float time)
		{
			Pause();

			Debug.Log("time for paus=" + time);
			_pauseTime = time + Time.time;
		}

		public void Resume()
		{
			if (this == null || gameObject == null)
				return;

			// Only a paused vehicle with no timer pending resumes, so a manual Resume during a
			// timed pause does nothing until LateUpdate clears the timer.
			if (_process == TypeVehicleMovement.Pause && _pauseTime == 0)
			{
				transform.DOPlay();
				_process = TypeVehicleMovement.Move;

				if (_needPauseNextMove)
				{
					MoveTo(_pausePoint, _pauseOnEnd);
					_needPauseNextMove = false;
				}
			}
		}
	}
}
