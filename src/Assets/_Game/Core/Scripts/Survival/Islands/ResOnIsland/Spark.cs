/*
 * Moves the particle effect to a point and plays it. If a callback is given, it runs after twice
 * the system's main duration.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
	public class Spark : MonoBehaviour
	{
		public void Show(Vector3 pos, Action act = null)
		{
			transform.position = pos;
			ParticleSystem particleSystem = GetComponent<ParticleSystem>();
			particleSystem.Play();
			if (act != null)
				StartCoroutine(OnAct(particleSystem.main.duration * 2f, act));
		}

		IEnumerator OnAct(float time, Action act)
		{
			yield return new WaitForSeconds(time);
			if (act != null)
				act();
		}
	}
}
