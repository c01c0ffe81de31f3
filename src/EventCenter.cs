using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Named events inside the client. Trigger delivers at once to the listeners of that name, in
    /// the order they listened; a listener removed during a trigger is not called after its
    /// removal. Post delivers on a later frame. ListenCS listeners also get the event's name.
    /// </summary>
    public class EventCenter : MonoBehaviour
    {
        private static readonly Dictionary<string, List<Action<object[]>>> listeners = new Dictionary<string, List<Action<object[]>>>();
        private static readonly Dictionary<string, List<Action<string, object[]>>> csListeners = new Dictionary<string, List<Action<string, object[]>>>();
        private static readonly List<Tuple<string, object[], int>> posted = new List<Tuple<string, object[], int>>();
        private static EventCenter pump;

        public static void Listen(string evt, Action<object[]> func)
        {
            Add(listeners, evt, func);
        }

        public static void Ignore(string evt, Action<object[]> func)
        {
            Remove(listeners, evt, func);
        }

        public static void ListenCS(string evt, Action<string, object[]> func)
        {
            Add(csListeners, evt, func);
        }

        public static void IgnoreCS(string evt, Action<string, object[]> func)
        {
            Remove(csListeners, evt, func);
        }

        public static void Trigger(string evt, params object[] args)
        {
            if (listeners.TryGetValue(evt, out List<Action<object[]>> list))
            {
                Call(list, func => func(args));
            }
            if (csListeners.TryGetValue(evt, out List<Action<string, object[]>> csList))
            {
                Call(csList, func => func(evt, args));
            }
        }

        /// <summary>Calls each listener in order, skipping those removed while it runs.</summary>
        internal static void Call<T>(List<T> list, Action<T> call)
        {
            foreach (T func in list.ToArray())
            {
                if (list.Contains(func))
                {
                    call(func);
                }
            }
        }

        /// <summary>Queues the event; it is triggered in the Update of a later frame.</summary>
        public static void Post(string evt, params object[] args)
        {
            if (pump == null)
            {
                GameObject go = new GameObject("EventCenter");
                DontDestroyOnLoad(go);
                pump = go.AddComponent<EventCenter>();
            }
            posted.Add(Tuple.Create(evt, args, Time.frameCount));
        }

        private void Update()
        {
            List<Tuple<string, object[], int>> due = posted.FindAll(p => p.Item3 < Time.frameCount);
            posted.RemoveAll(due.Contains);
            foreach (Tuple<string, object[], int> evt in due)
            {
                Trigger(evt.Item1, evt.Item2);
            }
        }

        internal static void Add<T>(Dictionary<string, List<T>> table, string evt, T func)
        {
            if (!table.TryGetValue(evt, out List<T> list))
            {
                table[evt] = list = new List<T>();
            }
            list.Add(func);
        }

        internal static void Remove<T>(Dictionary<string, List<T>> table, string evt, T func)
        {
            if (table.TryGetValue(evt, out List<T> list))
            {
                list.Remove(func);
            }
        }
    }
}
