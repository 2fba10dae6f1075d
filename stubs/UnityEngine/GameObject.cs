// Stand-in for UnityEngine.GameObject: name, tag, layer, active flag, components and a Transform tree.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool keptOnLoad;
        internal bool isAsset;

        /// <summary>
        /// A plain field accepts any string here, whereas Unity's tag property throws for a tag not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, false)
        {
            World.Register(this);
        }

        internal GameObject(string name, bool unregistered)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfField)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>True when the object belongs to the running scene (not a prefab asset, not destroyed).</summary>
        internal bool InScene
        {
            get { return !destroyed && !transform.root.gameObject.isAsset; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            if (!InScene)
            {
                return;
            }
            if (!wasActive && activeInHierarchy)
            {
                World.Activate(this);
            }
            else if (wasActive && !activeInHierarchy)
            {
                World.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            if (type == typeof(RectTransform))
            {
                UseRectTransform();
                return transform;
            }
            Component component = (Component)Cloner.Create(type);
            component.name = name;
            component.gameObject = this;
            Cloner.FillSerializedFields(component);
            components.Add(component);
            if (InScene && activeInHierarchy)
            {
                World.Awaken(component);
            }
            return component;
        }

        internal void UseRectTransform()
        {
            if (transform is RectTransform)
            {
                return;
            }
            Transform old = transform;
            RectTransform rect = new RectTransform();
            rect.gameObject = this;
            rect.TakeOver(old);
            components[0] = rect;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (includeInactive || go.activeInHierarchy)
            {
                found.AddRange(go.GetComponents<T>());
            }
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An unknown tag just gives null here, whereas Unity throws when the tag is not
            // defined in the project.
            return World.Objects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }
    }
}
