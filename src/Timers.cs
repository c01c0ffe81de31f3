using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Callbacks called every interval seconds on the player loop, at most once a frame. A timer
    /// with repeat -1 runs until removed; otherwise it is called repeat + 1 times. Adding a callback
    /// that is already there starts it again with the new interval and repeat.
    /// </summary>
    public class Timers : MonoBehaviour
    {
        private sealed class Timer
        {
            public float interval;
            public int repeat;
            public Action<object> callback;
            public float elapsed;
        }

        private static Timers instance;
        private readonly List<Timer> timers = new List<Timer>();

        public static Timers inst
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("Timers");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Timers>();
                }
                return instance;
            }
        }

        public void Add(float interval, int repeat, Action<object> callback)
        {
            Remove(callback);
            timers.Add(new Timer { interval = interval, repeat = repeat, callback = callback });
        }

        public void Remove(Action<object> callback)
        {
            timers.RemoveAll(t => t.callback == callback);
        }

        private void Update()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (!timers.Contains(t))
                {
                    continue;
                }
                t.elapsed += Time.deltaTime;
                if (t.elapsed < t.interval)
                {
                    continue;
                }
                t.elapsed = t.interval > 0 ? t.elapsed % t.interval : 0;
                if (t.repeat >= 0 && t.repeat-- == 0)
                {
                    timers.Remove(t);
                }
                t.callback(null);
            }
        }
    }
}
