// Stand-in for Unity's player loop, which the engine runs and scripts never see: one Frame(dt)
// advances Time, then runs Start, invokes, Update, coroutines, LateUpdate and the end of the frame
// (end-of-frame coroutines, destroys, scene loads). The host calls it in real time, tests with
// fixed steps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
        }

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

        /// <summary>Runs once a frame after LateUpdate, for stand-ins that animate over time (tweens).</summary>
        internal static event Action<float> afterUpdate;

        public static void Frame(float dt)
        {
            Time.Advance(dt);

            foreach (MonoBehaviour mb in Running())
            {
                if (!mb.started)
                {
                    mb.started = true;
                    mb.CallMessage("Start", null);
                }
            }
            RunInvocations();
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started)
                {
                    mb.CallMessage("Update", null);
                }
            }
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started)
                {
                    mb.CallMessage("LateUpdate", null);
                }
            }
            afterUpdate?.Invoke(Time.deltaTime);

            // End-of-frame coroutines resume right after LateUpdate and the afterUpdate handlers,
            // with no rendering in between. In Unity, WaitForEndOfFrame resumes only after the
            // frame is rendered.
            ResumeCoroutines(true);
            RunDestroys();
            SceneManagement.SceneManager.LoadPending();
            behaviours.RemoveAll(mb => mb.destroyed);
        }

        private static List<MonoBehaviour> Running()
        {
            return behaviours.FindAll(mb => mb.enabledCalled && !mb.destroyed);
        }

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
        }

        internal static void Forget(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
            StopCoroutines(mb, null);
            CancelInvoke(mb, null);
        }

        // ---- coroutines ----

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner && (match == null || match(c)))
                {
                    c.done = true;
                }
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.owner.destroyed)
                {
                    c.done = true;
                }
                if (!c.done && c.Ready(endOfFrame))
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invocations.Exists(i => i.owner == (object)owner && i.method == method);
        }

        private static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.owner.destroyed)
                {
                    invocations.Remove(i);
                    continue;
                }
                if (i.at > Time.time || !invocations.Contains(i))
                {
                    continue;
                }
                if (i.repeat > 0)
                {
                    i.at += i.repeat;
                }
                else
                {
                    invocations.Remove(i);
                }
                i.owner.CallMessage(i.method, null);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float at)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> pair in destroys.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    destroys.Remove(pair);
                    pair.Key.DestroyNow();
                }
            }
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            // This counts from when the Time class is first initialized in the process, not from
            // engine startup as in Unity.
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // This is scaled by timeScale but not capped, while Unity limits deltaTime to
            // Time.maximumDeltaTime. One long dt here moves time by its full amount.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone and progress are kept here. Unity's AsyncOperation also has
        /// allowSceneActivation, priority and a completed event.
        /// </summary>
        public virtual bool isDone { get; internal set; }

        public virtual float progress { get; internal set; }
    }

    /// <summary>A running coroutine: a stack of nested routines and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private object waitFor;
        private int yieldFrame;
        private float resumeAt;

        internal bool Ready(bool endOfFrame)
        {
            if (waitFor is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount <= yieldFrame)
            {
                return false;
            }
            switch (waitFor)
            {
                case WaitForSeconds _:
                    return Time.time >= resumeAt;
                case Coroutine other:
                    return other.done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        internal void Step()
        {
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other.done)
                {
                    continue;
                }
                waitFor = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                {
                    resumeAt = Time.time + wait.seconds;
                }
                return;
            }
            done = true;
        }
    }
}
