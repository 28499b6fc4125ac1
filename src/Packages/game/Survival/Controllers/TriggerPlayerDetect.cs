/*
 * Passes trigger enter and exit by a collider tagged "Player" to the IPlayerDetect on the assigned
 * object: true on enter, false on exit. Enter looks the component up again while it is still
 * missing.
 */
using UnityEngine;

namespace Survival.Controllers {
	public class TriggerPlayerDetect : MonoBehaviour {
		[SerializeField]
		private GameObject _object;

		private IPlayerDetect _detect;
		
		private void Start() {
			_detect = _object.GetComponent<IPlayerDetect>();
		}

		private void OnTriggerEnter(Collider other) {
			if (other == null) {
				return;
			}

			if (_detect == null) {
				Start();
			}

			if (_detect == null) {
				return;
			}

			if (other.CompareTag("Player")) {
				_detect.PlayerDetect(true);
			}
		}

		private void OnTriggerExit(Collider other) {
			if (other.CompareTag("Player")) {
				_detect.PlayerDetect(false);
			}
		}
	}
}
