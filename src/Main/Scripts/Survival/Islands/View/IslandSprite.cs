/*
 * Keeps this object turned toward the player: Awake finds the object tagged Player and starts a
 * coroutine that re-aims every two seconds, and Start and each enable also re-aim it.
 */
using System.Collections;
using UnityEngine;

namespace Survival.Islands.View {
	public class IslandSprite : MonoBehaviour {
		private Transform _player;

		private void Awake() {
			var go = GameObject.FindGameObjectWithTag("Player");
			if ( go == null ) {
				Debug.LogErrorFormat("[{0}]| player == null", GetType());
				return;
			}

			_player = go.transform;
			StartCoroutine(RareUpdate());
		}

		private IEnumerator RareUpdate() {
			while ( true ) {
				if ( _player == null )
					yield return null;
				
				LookAt();
				yield return new WaitForSeconds(2f);
			}
		}

		private void Start() {
			LookAt();
		}

		private void OnEnable() {
			LookAt();
		}

		private void LookAt()
		{
			if (_player == null )
				return;

			// Y is zeroed so the object only turns around the vertical axis and never tilts toward
			// the player.
			var pos = new Vector3(_player.position.x, 0, _player.position.z);
			transform.LookAt(pos);
		}
	}
}
