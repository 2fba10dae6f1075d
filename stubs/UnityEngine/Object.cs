// Stand-in for UnityEngine.Object and ScriptableObject: names, null-equality of destroyed
// objects, Instantiate (clones an object tree), Destroy at the end of the frame, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Uses the short type name, as in "Player (GameObject)", whereas Unity prints the full
            // name, as in "Player (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                World.QueueDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                World.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // A child object marks its root as kept here, whereas Unity only warns and keeps
                // nothing when the target is not a root GameObject or a component on one.
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only constructs the object: Awake and OnEnable are not called and the name stays
            // null, while Unity's CreateInstance calls both and starts with an empty name.
            return (T)Cloner.Create(typeof(T));
        }
    }

    /// <summary>Clones objects the way Instantiate does: serialized fields are copied, and
    /// references inside the cloned tree point at the clone.</summary>
    internal static class Cloner
    {
        public static object Create(Type type)
        {
            return Activator.CreateInstance(type, true);
        }

        public static T Clone<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go)
            {
                return (T)(Object)Clone(go, parent, null, null);
            }
            if (original is Component component)
            {
                GameObject clone = Clone(component.gameObject, parent, null, null);
                int index = component.gameObject.components.IndexOf(component);
                return (T)(Object)clone.components[index];
            }
            Object copy = (Object)Create(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return (T)copy;
        }

        public static GameObject Clone(GameObject original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, map);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component source && !(pair.Key is Transform))
                {
                    CopyFields(source, pair.Value, map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParentRaw(parent);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                clone.transform.rotation = rotation.Value;
            }
            World.Register(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(original.name, true);
            map[original] = clone;
            clone.tag = original.tag;
            clone.layer = original.layer;
            clone.activeSelfField = original.activeSelf;
            Transform t = original.transform;
            if (t is RectTransform rect)
            {
                clone.UseRectTransform();
                RectTransform cloneRect = (RectTransform)clone.transform;
                cloneRect.offsetMin = rect.offsetMin;
                cloneRect.offsetMax = rect.offsetMax;
            }
            clone.transform.localPosition = t.localPosition;
            clone.transform.localRotation = t.localRotation;
            clone.transform.localScale = t.localScale;
            map[t] = clone.transform;
            foreach (Component c in original.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Create(c.GetType());
                copy.name = clone.name;
                copy.gameObject = clone;
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledField = b.enabled;
                }
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in t)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParentRaw(clone.transform);
            }
            return clone;
        }

        public static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }
            // Any other value, such as a dictionary or a class without [Serializable], is shared
            // by reference with the original, whereas Unity does not serialize such fields and the
            // clone keeps its own initial value.
            return value;
        }

        /// <summary>Unity's loader leaves no serialized UnityEvent, list, array or serializable class null.</summary>
        public static void FillSerializedFields(object target)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null)
                {
                    continue;
                }
                Type type = field.FieldType;
                if (type.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type == typeof(string))
                {
                    continue;
                }
                else if ((type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    || typeof(Events.UnityEventBase).IsAssignableFrom(type)
                    || (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null))
                {
                    field.SetValue(target, Activator.CreateInstance(type));
                }
            }
        }
    }
}
