// Stand-in for UnityEngine.GameObject: an object in the scene tree with its components, active
// state and tag. Placeholders (missing art from an asset bundle) make what is asked of them: a
// missing child on Find, a blank component on GetComponent, and every referenced part of a script.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keptOnLoad;
        /// <summary>A prefab or other asset: not in the scene, no script of it runs.</summary>
        internal bool isAsset;
        internal bool placeholder;

        /// <summary>
        /// Any string is accepted here; Unity rejects setting a tag that is not defined in the Tag
        /// Manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
            AddRoot(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            AttachComponent(new Transform());
        }

        /// <summary>A blank object standing in for missing art, outside the scene.</summary>
        internal static GameObject Placeholder(string name)
        {
            return new GameObject(name, true) { placeholder = true };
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
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (!value && was)
            {
                RunActivation(false);
            }
            else if (value && activeInHierarchy)
            {
                RunActivation(true);
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return transform;
            }
            if (type == typeof(RectTransform))
            {
                return MakeRect();
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            AttachComponent(component);
            if (placeholder)
            {
                FillParts(component);
            }
            if (component is MonoBehaviour mb && activeInHierarchy)
            {
                mb.Activate(true);
            }
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            if (component is MonoBehaviour mb)
            {
                PlayerLoop.Register(mb);
            }
        }

        private RectTransform MakeRect()
        {
            if (transform is RectTransform rect)
            {
                return rect;
            }
            rect = new RectTransform();
            rect.gameObject = this;
            transform.MoveInto(rect);
            components[0] = rect;
            return rect;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            // On a placeholder, a missing component of a concrete Component type is created and
            // added; Unity's GetComponent never adds one and returns null.
            if (placeholder && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type))
            {
                return AddComponent(type);
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is T found)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    received |= mb.CallMessage(methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // ---- finds ----

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in AllActive())
            {
                if (go.name != parts[0] || (name.StartsWith("/") && go.transform.parent != null))
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                Transform found = go.transform.Find(parts[1]);
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in AllActive())
            {
                if (go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        /// <summary>Every active scene object, depth first in sibling order.</summary>
        internal static IEnumerable<GameObject> AllActive()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in root.Subtree())
                {
                    if (go.activeInHierarchy)
                    {
                        yield return go;
                    }
                }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Subtree())
                {
                    yield return go;
                }
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.isAsset && !roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        // ---- lifecycle ----

        /// <summary>Awake/OnEnable (or OnDisable) for the active objects of this subtree.</summary>
        internal void RunActivation(bool active)
        {
            foreach (GameObject go in Subtree())
            {
                if (active && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        mb.Activate(active);
                    }
                }
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            RunActivation(false);
            foreach (GameObject go in new List<GameObject>(Subtree()))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Transform)
                    {
                        c.destroyed = true;
                    }
                    else
                    {
                        c.DestroyNow();
                    }
                }
                go.destroyed = true;
            }
            Transform parent = transform.parent;
            if (parent != null)
            {
                parent.children.Remove(transform);
            }
            roots.Remove(this);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            GameObject copy = new GameObject(name, true)
            {
                activeSelfFlag = activeSelfFlag,
                placeholder = placeholder,
                tag = tag,
                layer = layer,
            };
            map[this] = copy;
            if (transform is RectTransform)
            {
                copy.MakeRect();
            }
            transform.CopyTo(copy.transform);
            map[transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            copy.isAsset = false;
            foreach (Component c in components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(map, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Fills a placeholder's script fields that reference engine objects, as a prefab holds
        /// every part its scripts name; parts are placeholder children named after the field.
        /// </summary>
        internal void FillParts(Component component)
        {
            // Filling a field can add a component to a placeholder child, which fills its own
            // fields in turn. The static fillDepth, shared by all objects, lets four such levels
            // run and leaves deeper fields null.
            if (fillDepth > 3)
            {
                return;
            }
            fillDepth++;
            try
            {
                // Unity never assigns a script's fields when a component is added; this filling
                // happens only for placeholders, on the component just added.
                FillFields(component);
            }
            finally
            {
                fillDepth--;
            }
        }

        private static int fillDepth;

        private void FillFields(Component component)
        {
            for (Type type = component.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field))
                    {
                        continue;
                    }
                    Type fieldType = field.FieldType;
                    object value = field.GetValue(component);
                    if (fieldType.IsArray && typeof(Object).IsAssignableFrom(fieldType.GetElementType()))
                    {
                        // A null array field becomes an empty array and gets no parts. Only
                        // elements of an array that already has a length are filled, each named
                        // after the field plus its index; for a field parts, that gives parts0,
                        // parts1.
                        Array array = (Array)value ?? Array.CreateInstance(fieldType.GetElementType(), 0);
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array.GetValue(i) == null)
                            {
                                array.SetValue(MakePart(fieldType.GetElementType(), field.Name + i), i);
                            }
                        }
                        field.SetValue(component, array);
                    }
                    else if (typeof(Object).IsAssignableFrom(fieldType) && (Object)value == null)
                    {
                        field.SetValue(component, MakePart(fieldType, field.Name));
                    }
                }
            }
        }

        private Object MakePart(Type type, string partName)
        {
            // Abstract types and plain Object get nothing, so such fields stay null.
            if (type.IsAbstract || type == typeof(Object))
            {
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // A script of an enclosing object is a reference back, not a part of this one.
                for (Transform up = transform; up != null && typeof(MonoBehaviour).IsAssignableFrom(type); up = up.parentTransform)
                {
                    Component owner = up.gameObject.components.Find(type.IsInstanceOfType);
                    if (owner != null)
                    {
                        return owner;
                    }
                }
                // Other GameObject and component parts come from the child that transform.Find
                // returns for the field name; a component is then taken from that child with
                // GetComponent.
                GameObject child = transform.Find(partName).gameObject;
                return type == typeof(GameObject) ? child : child.GetComponent(type);
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = partName;
            return asset;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }
}
