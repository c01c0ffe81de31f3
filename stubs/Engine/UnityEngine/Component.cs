// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the script lifecycle (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy found by name, private ones too),
// coroutines, Invoke and SendMessage, run by the PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject != null ? gameObject.name : base.name; }
            set
            {
                if (gameObject != null)
                {
                    gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObject.SendMessage(methodName, value, options);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (this is MonoBehaviour mb)
            {
                mb.Activate(false);
                if (mb.awoken)
                {
                    mb.CallMessage("OnDestroy", null);
                }
                PlayerLoop.Forget(mb);
            }
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value)
                {
                    return;
                }
                enabledSelf = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
                {
                    mb.SetEnabledState(value);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledSelf && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        public static void print(object message)
        {
            Debug.Log(message);
        }

        /// <summary>Awake once, then OnEnable; or OnDisable and the end of its coroutines.</summary>
        internal void Activate(bool active)
        {
            if (active)
            {
                if (!awoken)
                {
                    awoken = true;
                    CallMessage("Awake", null);
                }
                if (enabledSelf && !destroyed && gameObject.activeInHierarchy)
                {
                    SetEnabledState(true);
                }
            }
            else
            {
                SetEnabledState(false);
                PlayerLoop.StopCoroutines(this, null);
            }
        }

        internal void SetEnabledState(bool value)
        {
            if (enabledCalled == value)
            {
                return;
            }
            enabledCalled = value;
            CallMessage(value ? "OnEnable" : "OnDisable", null);
        }

        /// <summary>Calls the method of that name with no argument or with value; false if there is none.</summary>
        internal bool CallMessage(string methodName, object value)
        {
            MethodInfo method = FindMethod(GetType(), methodName);
            if (method == null)
            {
                return false;
            }
            try
            {
                object result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
                // Any message that returns an IEnumerator, Awake and OnEnable included, is run as
                // a coroutine here; Unity does not let Awake or OnEnable act as coroutines.
                if (result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            lock (methods)
            {
                if (!methods.TryGetValue(type, out Dictionary<string, MethodInfo> table))
                {
                    methods[type] = table = new Dictionary<string, MethodInfo>();
                }
                if (!table.TryGetValue(methodName, out MethodInfo found))
                {
                    for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                            {
                                found = m;
                                break;
                            }
                        }
                    }
                    table[methodName] = found;
                }
                return found;
            }
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = FindMethod(GetType(), methodName);
            if (method == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return PlayerLoop.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            PlayerLoop.StopCoroutines(this, c => c.routine == routine);
        }

        public void StopCoroutine(string methodName)
        {
            PlayerLoop.StopCoroutines(this, c => c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.StopCoroutines(this, null);
        }

        // ---- invoke ----

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.AddInvoke(this, methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            PlayerLoop.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return PlayerLoop.IsInvoking(this, methodName);
        }
    }
}
