/*
 * A serializable item uid with value equality. ==, Is, Equals and GetHashCode all compare only the
 * uid text, so two separate instances with the same uid are equal and give the same hash.
 */
using System;
using UnityEngine;

namespace Things.Models
{
    [Serializable]
    public class ThingType
    {
        [SerializeField]
        private string _uid;

        public ThingType(string value)
        {
            _uid = value;
        }

        public string Uid
        {
            get { return _uid; }
        }

        public bool Is(ThingType other)
        {
            return !ReferenceEquals(other, null) && _uid == other._uid;
        }

        public override string ToString()
        {
            return _uid;
        }

        public static bool operator ==(ThingType a, ThingType b)
        {
            // If either side is null, == is true only when both are null. This also keeps Is from
            // being called on a null instance.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }

            return a.Is(b);
        }

        public static bool operator !=(ThingType a, ThingType b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is ThingType other && Is(other);
        }

        /// <summary>
        /// A null uid hashes to 0. Otherwise the hash comes from the uid string, which matches how
        /// Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return _uid == null ? 0 : _uid.GetHashCode();
        }
    }
}
