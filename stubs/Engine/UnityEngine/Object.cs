// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's null semantics
// (a destroyed object compares equal to null and converts to false), Destroy at the end of the
// frame, Instantiate as a deep copy, and the scene-wide finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate of a GameObject or Component clones the whole GameObject tree and records each
    /// original-to-copy pair in a map. It then copies component fields through Remap, so references
    /// inside the tree point at the copies, parents or roots the clone and activates it. A
    /// Component original returns its own copy from the map.
    /// </summary>
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null)
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            // Prints the short type name, unlike Unity, which prints the namespace-qualified one,
            // as in "Main Camera (UnityEngine.Camera)".
            return name + " (" + GetType().Name + ")";
        }

        // ---- destruction ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys at the end of the frame, or t seconds later.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        // ---- instantiation ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Instantiate((Object)original, parent, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Instantiate((Object)original, parent, false);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // A shallow copy: arrays, lists and other objects held in fields stay shared with
                // the original. Unity builds the copy by serialization, so its serialized arrays
                // and lists are new.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(map, null);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, instantiateInWorldSpace);
            }
            else
            {
                GameObject.AddRoot(clone);
            }
            clone.RunActivation(true);
            return original is Component ? map[original] : clone;
        }

        /// <summary>
        /// Copies what Unity serializes: for the game's scripts their public and [SerializeField]
        /// fields, for the engine's own components all their state but their events. References
        /// into the copied tree point at the copies.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType) || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (engineType || IsSerialized(field))
                    {
                        // Instances of plain classes are copied by reference, so the original and
                        // the copy share them, unlike Unity, which gives a field of a
                        // [Serializable] class its own instance.
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabledSelf = b.enabledSelf;
            }
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            return !field.IsStatic && !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        // ---- finds ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindObjectsOfType(type))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in FindObjectsOfType(typeof(T)))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject go in GameObject.AllActive())
            {
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled))
                    {
                        yield return c;
                    }
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
