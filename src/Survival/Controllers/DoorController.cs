/*
 * Swings a door away from the player and lets it swing back to its rest rotation. OnTriggerEnter
 * works out which side the player is on and asks Building whether the cell on the far side is
 * empty. While PlayerDetect reports the player present, Update steps the rotation open. Otherwise
 * it rotates back toward the rotation captured in Start.
 */
using Construct;
using Construct.Model;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
	public class DoorController : MonoBehaviour, IPlayerDetect
	{
		[SerializeField] private float _openAngle;
		[SerializeField] private float _step;
		[SerializeField] private float _closeSpeed;

		[Inject] private Building _building;

		private Vector3 _worldForward;
		private Vector3 _worldBack;
		private Quaternion _defaultRotate;
		private Vector3 _localPoint;
		private bool _collide;
		private bool _isPlayerStay;
		private Transform _player;

		private void Start()
		{
			_defaultRotate = transform.localRotation;
			// These are two local points below the door, one on each side along x. They are
			// converted to world space only once, in Start.
			var forwardPoint = new Vector3(0.5f, -1, 0.4f);
			var backPoint = new Vector3(-0.5f, -1, 0.4f);
			_worldForward = transform.TransformPoint(forwardPoint);
			_worldBack = transform.TransformPoint(backPoint);
		}
		
		private void OnTriggerEnter(Collider other)
		{
			if (_building == null)
			{
				return;
			}

			if (other.CompareTag("Player"))
			{
				_player = other.transform;
				_localPoint = transform.InverseTransformPoint(_player.position);

				// A player at negative local x needs the point at positive x to be empty, and the
				// reverse for the other side.
				if (_localPoint.x < 0)
				{
					if (_building.IsEmpty(_worldForward, Air.Center))
					{
						_collide = true;
					}
				}
				else
				{
					if (_building.IsEmpty(_worldBack, Air.Center))
					{
						_collide = true;
					}
				}
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				_player = null;
				_collide = false;
			}
		}

		private void Update()
		{
			if (_isPlayerStay == false)
			{
				if (transform.localRotation != _defaultRotate)
				{
					transform.localRotation =
						Quaternion.RotateTowards(transform.localRotation, _defaultRotate,
							_closeSpeed * Time.deltaTime);
				}
			}
			else
			{
				if (_collide == true)
				{
					// The side is re-evaluated every frame, so the opening direction follows the
					// player's current position.
					_localPoint = transform.InverseTransformPoint(_player.position);

					if (_localPoint.x < 0)
					{
						// Euler y wraps into 0..360. With _openAngle 90 and _step 5, y goes 0, 5,
						// ... 90 and then stops. The >270 clause lets a door that starts just
						// below zero, for example at 355, keep turning.
						if (transform.localEulerAngles.y < _openAngle ||
						    transform.localEulerAngles.y > 270)
						{
							// Opening turns a fixed _step degrees per frame, whereas closing is
							// scaled by _closeSpeed and deltaTime.
							transform.Rotate(Vector3.up, _step);
						}
					}
					else
					{
						// This mirrors the other side: with _openAngle 90 the door turns
						// negatively until y reaches 270.
						if (transform.localEulerAngles.y > 360 - _openAngle ||
						    transform.localEulerAngles.y < 90)
						{
							transform.Rotate(Vector3.up, -_step);
						}
					}
				}
			}
		}

		public void PlayerDetect(bool result)
		{
			_isPlayerStay = result;
		}
	}
}
