/*
 * Animates a floating item's height. It bobs between -0.05 and 0.05 until something enters its
 * collider or trigger. It then sinks at 0.6 units per second until below -0.75. On exit it rises
 * at 0.3 units per second until above -0.01, and then bobbing resumes. DoPause freezes all three
 * motions.
 */
using UnityEngine;

namespace Survival.Components
{
	public class FloatingItemComponent : MonoBehaviour
	{
		private bool _isPause;
		private bool _down;
		private bool _up;
		private float _plusDelta = -0.04f;
		private float _speedSwim = 0.3f;

		public bool IsFloating { get; set; }
		public bool IsActive { get { return gameObject.activeSelf; } }
		public Vector3 Position
		{
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		public void Init()
		{
			transform.position = new Vector3(transform.position.x, -.07f, transform.position.z);
		}

		void Update()
		{
			if (_isPause) return;

			// Bobbing runs only when neither sinking nor rising is active.
			if (!_up && !_down)
				SwingOnWaves();

			if (_down)
				SwimDown();

			if (_up)
				SwimUp();
		}

		private void SwimUp()
		{
			var y = transform.position.y;
			y += _speedSwim * Time.deltaTime;
			transform.position = new Vector3(transform.position.x, y, transform.position.z);

			if (y > -.01f)
				_up = false;
		}

		private void SwimDown()
		{
			var y = transform.position.y;
			y += -2 * _speedSwim * Time.deltaTime;
			transform.position = new Vector3(transform.position.x, y, transform.position.z);

			if (y < -.75f)
				_down = false;
		}

		private void SwingOnWaves()
		{
			var y = transform.position.y;
			y += _plusDelta * Time.deltaTime;

			transform.position = new Vector3(transform.position.x, y, transform.position.z);

			// The bob direction flips whenever the height leaves the band.
			if (y < -0.05f || y > 0.05f)
				_plusDelta = -_plusDelta;
		}

		public void DoPause(bool onPause)
		{
			_isPause = onPause;
		}

		private void OnCollisionEnter(Collision other)
		{
			_down = true;
			_up = false;
		}

		private void OnCollisionExit(Collision other)
		{
			_down = false;
			_up = true;
		}

		private void OnTriggerEnter(Collider other)
		{
			_down = true;
			_up = false;
		}

		private void OnTriggerExit(Collider other)
		{
			_down = false;
			_up = true;
		}
	}
}
