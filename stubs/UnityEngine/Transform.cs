// Stand-in for UnityEngine.Transform and RectTransform: a position/rotation/scale tree. Rotation is
// composed about the z axis only (the game is 2D); nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Read-only here; in Unity parent also has a setter that reparents, so use SetParent.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(_children).GetEnumerator();
        }

        public Vector3 position
        {
            get
            {
                if (_parent == null)
                {
                    return localPosition;
                }
                return _parent.TransformPoint(localPosition);
            }
            set
            {
                localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : Quaternion.Euler(localRotation.eulerAngles + _parent.rotation.eulerAngles); }
            set { localRotation = _parent == null ? value : Quaternion.Euler(value.eulerAngles - _parent.rotation.eulerAngles); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = _parent == null ? Vector3.one : _parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 up
        {
            get
            {
                float radians = rotation.eulerAngles.z * Mathf.Deg2Rad;
                return new Vector3(-Mathf.Sin(radians), Mathf.Cos(radians), 0f);
            }
        }

        public Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            Vector3 scaled = new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
            return position + rotation.RotateZ(scaled);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Euler(-rotation.eulerAngles).RotateZ(world - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        // Unity keeps a child's place among its siblings when its parent does not change.
        public void SetParent(Transform newParent)
        {
            if (newParent == _parent)
            {
                return;
            }
            // World position and rotation are restored after the move but localScale is not, so
            // the world scale changes under a scaled parent; Unity keeps the world scale too.
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            bool wasInScene = gameObject.InScene;
            SetParentRaw(newParent);
            position = worldPosition;
            rotation = worldRotation;
            World.Reparented(gameObject, wasInScene, wasActive);
        }

        public void SetAsLastSibling()
        {
            // A root transform is left where it is, while Unity moves it to the end of the scene's
            // root objects.
            _parent?._children.Remove(this);
            _parent?._children.Add(this);
        }

        internal void SetParentRaw(Transform newParent)
        {
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
        }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            Transform p = old._parent;
            if (p != null)
            {
                p._children[p._children.IndexOf(old)] = this;
                _parent = p;
            }
            foreach (Transform child in old._children)
            {
                child._parent = this;
                _children.Add(child);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }
}
