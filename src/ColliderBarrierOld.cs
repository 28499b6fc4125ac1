/*
 * Destroys its own game object as soon as Start runs, so it never stays in a scene.
 */
using UnityEngine;

public class ColliderBarrierOld : MonoBehaviour
{
	private void Start()
    {
		Destroy(gameObject);
    }
}
