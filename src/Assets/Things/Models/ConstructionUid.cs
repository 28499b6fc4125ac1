/*
 * Wraps a uid string that Unity serializes and compares instances by that string. == treats two
 * null references as equal and a null against an instance as unequal. GetHashCode follows the
 * string's hash, so equal uids hash alike and can serve as dictionary keys.
 */
using System;
using UnityEngine;

namespace Things.Models
{
	[Serializable]
	public class ConstructionUid
	{
		[SerializeField] 
		private string _uid;

		public ConstructionUid(string value)
		{
			_uid = value;
		}

		/// <summary>
		/// Changing the value also changes the hash, so a uid must not be changed while it is used
		/// as a key in a hashed collection.
		/// </summary>
		public string Uid
		{
			get { return _uid; }
			set { _uid = value; }
		}

		/// <summary>
		/// other must not be null, since its field is read directly.
		/// </summary>
		public bool Equals(ConstructionUid other)
		{
			return _uid == other._uid;
		}
		
		public bool Is(ConstructionUid other)
		{
			return _uid == other._uid;
		}

		public bool Is(string other)
		{
			return _uid == other;
		}

		public override string ToString()
		{
			return _uid;
		}

		public static bool operator ==(ConstructionUid a, ConstructionUid b)
		{
			return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.Is(b));
		}

		public static bool operator !=(ConstructionUid a, ConstructionUid b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is ConstructionUid && Equals((ConstructionUid)obj);
		}

		public override int GetHashCode()
		{
			return _uid == null ? 0 : _uid.GetHashCode();
		}
	}
}
