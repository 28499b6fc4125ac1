/*
 * Reports the assigned sprite's name as its icon, carries a uid assigned at runtime, and forwards
 * OnDestroyed to subscribers of Disposed.
 */
using System;
using UnityEngine;

namespace Survival.Components
{
	public class UIBoatComponent : MonoBehaviour, Construct.Intereface.IDestroyable
	{
		[SerializeField] private Sprite _sprite;
		[SerializeField] private string _station;

		public string Icon
		{
			// The name is read on every access, so the serialized sprite must be assigned before
			// Icon is used.
			get { return _sprite.name; }
		}

		public string Uid
		{
			get { return _uid; }
			set { _uid = value; }
		}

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
