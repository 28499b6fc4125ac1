// Stand-in for UnityEngine.Transform (Unity engine): hierarchy and position/rotation/scale over the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        /// <summary>
        /// Only the transform that is itself changed or reparented raises this flag here, whereas
        /// Unity also sets it on children when a parent moves.
        /// </summary>
        public bool hasChanged { get; set; }
        public int hierarchyCapacity { get; set; } = 1;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        public int childCount => _children.Count;

        public Vector3 localPosition
        {
            get => _localPosition;
            set
            {
                _localPosition = value;
                hasChanged = true;
            }
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set
            {
                _localRotation = Quaternion.Normalize(value);
                hasChanged = true;
            }
        }

        public Vector3 localScale
        {
            get => _localScale;
            set
            {
                _localScale = value;
                hasChanged = true;
            }
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            for (Transform t = p; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent: a transform cannot be a child of itself");
                    return;
                }
            }

            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = _gameObject.activeInHierarchy;
            if (_parent != null) _parent._children.Remove(this);
            else PlayerLoop.RemoveRoot(_gameObject);
            _parent = p;
            if (p != null) p._children.Add(this);
            else if (!_gameObject._isAsset) PlayerLoop.AddRoot(_gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }

            hasChanged = true;
            PlayerLoop.ActiveChanged(_gameObject, was);
        }

        private static float Div(float a, float b) => Math.Abs(b) < 1e-8f ? a : a / b;

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot)
        {
            position = pos;
            rotation = rot;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(_localRotation) * (p - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count) throw new UnityException("Transform child out of bounds");
            return _children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t._children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }

                if (next == null) return null;
                t = next;
            }

            return t;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t._parent)
            {
                if (t == p) return true;
            }

            return false;
        }

        public int GetSiblingIndex() => _parent == null ? PlayerLoop.RootIndex(_gameObject) : _parent._children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // For a root object this does nothing in this stub, whereas Unity reorders the root
            // objects of the scene.
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>
        /// Enumerates a copy of the child list, so children that are added or removed during a
        /// foreach do not change the loop, unlike Unity, whose enumerator reads children by index
        /// as it goes.
        /// </summary>
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
    }
}
