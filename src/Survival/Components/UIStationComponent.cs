/*
 * Reports the assigned sprite's name as its icon, together with a serialized station string and a
 * uid assigned at runtime. OnDestroyed is forwarded to subscribers of Disposed.
 */
using System;
using UnityEngine;

namespace Survival.Components
{
	public class UIStationComponent : MonoBehaviour, Construct.Intereface.IDestroyable
	{
		public string Icon
		{
			// The sprite must be assigned in the inspector, because the name is read from it on
			// every access.
			get { return _sprite.name; }
		}

		public string Station
		{
			get { return _station; }
		}

		public string Uid
		{
			get { return _uid; }
			set { _uid = value; }
		}

		[SerializeField] private Sprite _sprite;
		[SerializeField] private string _station;

		private string _uid;

		private Action _disposed = () => { };

		public event Action Disposed
		{
			add => _disposed += value;
			remove => _disposed -= value;
		}

		public void OnDestroyed()
		{
			_disposed();
		}
	}
}
