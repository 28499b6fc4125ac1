/*
 * Marks an object as collectible by uid; Destroy only deactivates it, and every deactivation fires
 * OnDestroy.
 */
using System;
using Statistics.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Components
{
	public class PickableComponent : MonoBehaviour
	{
		[SerializeField] private string _uid;
		[SerializeField] private bool _special;
		[Inject] private StatisticsInc _statisticsInc;

        public event Action OnDestroy = () => { };

        public string Uid
		{
			get { return _uid; }
			set { _uid = value; }
		}

		public bool IsPickable { get; set; }
		public bool Special { get { return _special; } set { _special = value; } }

		public void Enable()
		{
			gameObject.SetActive(true);
			GetComponent<Collider>().enabled = true;
		}

		public void Disable()
		{
			GetComponent<Collider>().enabled = false;
		}

		public void Destroy()
		{
			// Objects without a uid or without injected statistics stay active.
			if (string.IsNullOrEmpty(_uid) || _statisticsInc == null)
				return;

			gameObject.SetActive(false);
		}

        private void OnDisable()
        {
            OnDestroy();
            // Handlers are dropped after firing, so each subscription runs for one disable only.
            OnDestroy = delegate { };
        }
    }
}
