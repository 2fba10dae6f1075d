// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: component lookup, the enabled
// flag with OnEnable/OnDisable, and coroutines run by the frame loop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject
        {
            get { return gameObjectField; }
            internal set { gameObjectField = value; }
        }

        public Transform transform
        {
            get { return gameObjectField?.transform; }
        }

        public string tag
        {
            get { return gameObjectField.tag; }
            set { gameObjectField.tag = value; }
        }

        public override string name
        {
            get { return gameObjectField != null ? gameObjectField.name : base.name; }
            set
            {
                if (gameObjectField != null)
                {
                    gameObjectField.name = value;
                }
                base.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                if (gameObject != null && gameObject.InScene && gameObject.activeInHierarchy && awoken)
                {
                    World.Send(this, value ? "OnEnable" : "OnDisable");
                    // Disabling the component stops its coroutines here, whereas Unity keeps them
                    // running when only the component is disabled and stops them when the
                    // GameObject is deactivated or destroyed.
                    if (!value && this is MonoBehaviour mono)
                    {
                        World.StopCoroutines(mono, null);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return World.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = World.FindMessage(GetType(), methodName, 0);
            return World.StartCoroutine(this, (IEnumerator)method.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            World.StopCoroutines(this, routine);
        }

        public void StopAllCoroutines()
        {
            World.StopCoroutines(this, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
