/*
 * Shows a floating text at a given world position: Show moves and activates the object, lazily
 * caches its child MeshRenderer and Animator, lifts the text's sorting order to 10 and fires the
 * "Show" trigger; EndAnimation deactivates it again.
 */
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{
	public class NoIslandText : MonoBehaviour
	{
		public NoIslandText()
		{
		}

		

		
		private Animator _animator;
		private MeshRenderer _text;
		
		/// <summary>
		/// Не забыть отсоединить от игрока
		/// </summary>
		/// <param name="position"></param>
		public void Show(Vector3 position)
		{
			gameObject.transform.position = position;
			gameObject.SetActive(true);


			if (_text == null)
			{
				_text = GetComponentInChildren<MeshRenderer>();
			}

			_text.sortingOrder = 10;

			if (_animator == null)
			{
				_animator = GetComponent<Animator>();
			}
			
			_animator.SetTrigger("Show");
		}

		 

		public void EndAnimation()
		{
			gameObject.SetActive(false);
		}
	}
}
