/*
 * Builds actions from closures. Each factory stores a begin function, which Start calls to read
 * the object's current values and return a setter taking progress from 0 to 1. Step then feeds
 * that setter the eased progress. Sequence, Spawn and Repeat override Start and Step to drive
 * their parts, passing each part's leftover time on to the next. Run queues a Job in a shared
 * static list, and a hidden Runner component starts and steps the queued jobs from the next frame
 * on. An action instance keeps its own elapsed time and start values, so one instance should not
 * run on two objects at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// A timed action on a GameObject: a move, scale, fade or turn over a duration (bent by an
    /// optional Ease), a delay, a call, Show/Hide/RemoveSelf, or a Sequence, Spawn or Repeat of
    /// others. A part takes its start values (position, scale, alpha) when it is reached, and the
    /// time a part overshoots its end is passed on to the next. One persistent runner steps every
    /// running action by Time.deltaTime each frame, inactive objects included (so a delayed Show
    /// works), and drops those whose object is destroyed.
    /// </summary>
    public class GAction
    {
        /// <summary>
        /// One queued run of an action on an object. frame holds the frame on which it was queued,
        /// started makes Start happen only once, and done marks the job for removal.
        /// </summary>
        private sealed class Job
        {
            public GameObject target;
            public GAction action;
            public int frame;
            public bool started;
            public bool done;
        }

        /// <summary>
        /// Shared by all objects. The Runner walks a copy of this list, so Run or StopAll called
        /// from inside an action does not disturb the loop.
        /// </summary>
        private static readonly List<Job> jobs = new List<Job>();
        private static Runner runner;

        private readonly float duration;
        private readonly Func<GameObject, Action<float>> begin;
        /// <summary>
        /// Null for DelayTime, which has no begin function; Step then only counts time.
        /// </summary>
        private Action<float> apply;
        private float elapsed;
        private EaseType ease;
        /// <summary>
        /// Set by Start. Composite actions use it to start each later part on the same object.
        /// </summary>
        private GameObject target;

        /// <summary>begin takes the start values from the object and gives what to set at a progress.</summary>
        private GAction(float duration, Func<GameObject, Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
        }

        public GAction Ease(EaseType type)
        {
            ease = type;
            return this;
        }

        /// <summary>
        /// Resets elapsed and reads the start values again, so a reused action begins from the
        /// object's state at the moment it is started.
        /// </summary>
        internal virtual void Start(GameObject go)
        {
            target = go;
            elapsed = 0;
            apply = begin?.Invoke(go);
        }

        /// <summary>Advances by dt; the time left over once it has ended, or -1 while it runs.</summary>
        internal virtual float Step(float dt)
        {
            // Worked example: with duration 0.5, elapsed 0.4 and dt 0.2, elapsed becomes 0.6 and
            // the step ends at t = 1, returning 0.1.
            elapsed += dt;
            bool end = elapsed >= duration;
            // At the end the setter receives exactly 1, whatever the ease, so the end value is
            // exact. With duration 0 the end check is true on the first step, so the division
            // never happens.
            apply?.Invoke(end ? 1 : Curve(elapsed / duration));
            return end ? elapsed - duration : -1;
        }

        /// <summary>
        /// Maps progress in 0..1 to 0..1. At t = 0.5: QuadIn gives 0.25, QuadOut 0.75, CubicOut
        /// 0.875, SineOut about 0.707 and SineInOut 0.5. Any other value is linear.
        /// </summary>
        private float Curve(float t)
        {
            switch (ease)
            {
                case EaseType.QuadIn: return t * t;
                case EaseType.QuadOut: return t * (2 - t);
                case EaseType.CubicOut: return 1 - (1 - t) * (1 - t) * (1 - t);
                case EaseType.SineOut: return (float)Math.Sin(t * Math.PI / 2);
                case EaseType.SineInOut: return (float)(1 - Math.Cos(t * Math.PI)) / 2;
                default: return t;
            }
        }

        // ---- the actions ----

        public static GAction MoveTo(float duration, Vector3 pos)
        {
            return new GAction(duration, go =>
            {
                Vector3 from = go.transform.localPosition;
                return t => go.transform.localPosition = from + (pos - from) * t;
            });
        }

        public static GAction MoveTo(float duration, float x, float y)
        {
            return MoveTo(duration, new Vector3(x, y, 0));
        }

        public static GAction MoveBy(float duration, Vector3 delta)
        {
            return new GAction(duration, go =>
            {
                Vector3 from = go.transform.localPosition;
                // The move is relative to the position at start. For example, starting from
                // (1,0,0) with delta (2,0,0), t = 0.5 puts the object at (2,0,0).
                return t => go.transform.localPosition = from + delta * t;
            });
        }

        public static GAction ScaleTo(float duration, float x, float y, float z = 1)
        {
            return new GAction(duration, go =>
            {
                Vector3 from = go.transform.localScale;
                return t => go.transform.localScale = from + (new Vector3(x, y, z) - from) * t;
            });
        }

        /// <summary>Scales by the factors, from the scale it has when the action starts.</summary>
        public static GAction ScaleBy(float duration, float x, float y, float z)
        {
            return new GAction(duration, go =>
            {
                Vector3 from = go.transform.localScale;
                // The target is the start scale multiplied by the factors, per axis. For example,
                // from (2,2,1) with factors (3,3,1) the end is (6,6,1), and t = 0.5 gives (4,4,1).
                return t => go.transform.localScale = from + (Vector3.Scale(from, new Vector3(x, y, z)) - from) * t;
            });
        }

        /// <summary>Turns by angle degrees about the z axis.</summary>
        public static GAction RotateBy(float duration, float angle)
        {
            return new GAction(duration, go =>
            {
                Quaternion from = go.transform.localRotation;
                // The turn is applied after the starting rotation, so at progress t the object is
                // angle * t degrees past where it began.
                return t => go.transform.localRotation = from * Quaternion.Euler(0, 0, angle * t);
            });
        }

        /// <summary>Brings to alpha the UI graphics, sprites and 3D texts of the object and its children.</summary>
        public static GAction FadeTo(float duration, float alpha)
        {
            return new GAction(duration, go => Fade(go, alpha));
        }

        /// <summary>The same fade as FadeTo, as the code calls it on 3D objects (fish, carriers).</summary>
        public static GAction BlendTo(float duration, float alpha)
        {
            return new GAction(duration, go => Fade(go, alpha));
        }

        public static GAction DelayTime(float duration)
        {
            return new GAction(duration, null);
        }

        public static GAction CallFunc(Action func)
        {
            // Zero duration means the function runs exactly once, on the first step. Inside a
            // Sequence that is the same step in which the previous part ended.
            return new GAction(0, go => t => func());
        }

        public static GAction Show()
        {
            return new GAction(0, go => t => go.SetActive(true));
        }

        public static GAction Hide()
        {
            return new GAction(0, go => t => go.SetActive(false));
        }

        public static GAction RemoveSelf()
        {
            // Destroy takes effect at the end of the frame. On the next Update the job's target
            // compares equal to null and the job is dropped.
            return new GAction(0, go => t => UnityEngine.Object.Destroy(go));
        }

        public static GAction Sequence(params GAction[] actions)
        {
            return new SequenceAction(actions);
        }

        public static GAction Spawn(params GAction[] actions)
        {
            return new SpawnAction(actions);
        }

        /// <summary>Runs the action that many times (callers count in int or uint).</summary>
        public static GAction Repeat(GAction action, long times)
        {
            // A negative count makes the action repeat forever, the same as RepeatForever.
            return new RepeatAction(action, (int)times);
        }

        public static GAction RepeatForever(GAction action)
        {
            return new RepeatAction(action, -1);
        }

        /// <summary>
        /// Collects the Graphic, SpriteRenderer and TextMesh components of the object and all its
        /// children, inactive ones included, each with its own starting alpha. Components added
        /// after the start are not faded. Each step reads the current color and changes only alpha,
        /// so color changes made elsewhere are kept.
        /// </summary>
        private static Action<float> Fade(GameObject go, float alpha)
        {
            List<Action<float>> parts = new List<Action<float>>();
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
            {
                if (c is Graphic g)
                {
                    float a = g.color.a;
                    parts.Add(t => g.color = WithAlpha(g.color, a + (alpha - a) * t));
                }
                else if (c is SpriteRenderer s)
                {
                    float a = s.color.a;
                    parts.Add(t => s.color = WithAlpha(s.color, a + (alpha - a) * t));
                }
                else if (c is TextMesh m)
                {
                    float a = m.color.a;
                    parts.Add(t => m.color = WithAlpha(m.color, a + (alpha - a) * t));
                }
            }
            return t => parts.ForEach(part => part(t));
        }

        private static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        private sealed class SequenceAction : GAction
        {
            private readonly GAction[] actions;
            private int index;

            /// <summary>
            /// The base duration is never used, because Step is overridden.
            /// </summary>
            public SequenceAction(GAction[] actions) : base(0, null)
            {
                this.actions = actions;
            }

            /// <summary>
            /// Only the first part is started here. Each later part starts when it is reached, so
            /// it reads the values left by the part before it.
            /// </summary>
            internal override void Start(GameObject go)
            {
                target = go;
                index = 0;
                if (actions.Length > 0)
                {
                    actions[0].Start(go);
                }
            }

            internal override float Step(float dt)
            {
                // The leftover of a finished part becomes the dt of the next. For example, with
                // parts of 0.3 and 0.5 and dt 0.4, the first part returns 0.1 and the second
                // starts and steps by 0.1. An empty sequence returns all of dt at once.
                while (index < actions.Length)
                {
                    dt = actions[index].Step(dt);
                    if (dt < 0)
                    {
                        return -1;
                    }
                    if (++index < actions.Length)
                    {
                        actions[index].Start(target);
                    }
                }
                return dt;
            }
        }

        private sealed class SpawnAction : GAction
        {
            private readonly GAction[] actions;
            private readonly bool[] ended;

            public SpawnAction(GAction[] actions) : base(0, null)
            {
                this.actions = actions;
                ended = new bool[actions.Length];
            }

            /// <summary>
            /// All parts start on the same object at the same moment, and the ended flags are
            /// cleared so the action can be run again.
            /// </summary>
            internal override void Start(GameObject go)
            {
                target = go;
                for (int i = 0; i < actions.Length; i++)
                {
                    ended[i] = false;
                    actions[i].Start(go);
                }
            }

            /// <summary>Ends with the longest part; what is left over is what that part left.</summary>
            internal override float Step(float dt)
            {
                // rest starts at dt and takes the smallest leftover among the parts that end
                // during this step. For example, with parts of 0.5 and 0.3, a step of 0.4 ends the
                // second part; a later step of 0.2 ends the first with 0.1 left, and 0.1 is
                // returned.
                float rest = dt;
                bool running = false;
                for (int i = 0; i < actions.Length; i++)
                {
                    if (ended[i])
                    {
                        continue;
                    }
                    float left = actions[i].Step(dt);
                    if (left < 0)
                    {
                        running = true;
                    }
                    else
                    {
                        ended[i] = true;
                        rest = Math.Min(rest, left);
                    }
                }
                return running ? -1 : rest;
            }
        }

        /// <summary>Runs its action times times, or forever when times is negative.</summary>
        private sealed class RepeatAction : GAction
        {
            private readonly GAction action;
            private readonly int times;
            private int count;

            public RepeatAction(GAction action, int times) : base(0, null)
            {
                this.action = action;
                this.times = times;
            }

            internal override void Start(GameObject go)
            {
                target = go;
                count = 0;
                // The inner action is started once here and started again by Step after every
                // round it finishes.
                action.Start(go);
            }

            internal override float Step(float dt)
            {
                // One dt can finish several rounds. For example, with rounds of 0.1, times 3 and
                // dt 0.25, round one leaves 0.15, round two leaves 0.05, and round three is still
                // running.
                while (times < 0 || count < times)
                {
                    float left = action.Step(dt);
                    if (left < 0)
                    {
                        return -1;
                    }
                    count++;
                    action.Start(target);
                    if (times < 0 && left >= dt)
                    {
                        // A round that takes no time runs once a frame, not endlessly.
                        return -1;
                    }
                    dt = left;
                }
                return dt;
            }
        }

        // ---- running ----

        internal static void Run(GameObject go, GAction action)
        {
            // The runner is created on first use on a hidden object that survives scene loads.
            if (runner == null)
            {
                GameObject holder = new GameObject("GAction");
                UnityEngine.Object.DontDestroyOnLoad(holder);
                runner = holder.AddComponent<Runner>();
            }
            // The frame stamp makes a job queued on this frame begin on the next Update. Start
            // values are read at that point, not when Run is called.
            jobs.Add(new Job { target = go, action = action, frame = Time.frameCount });
        }

        internal static void StopAll(GameObject go)
        {
            foreach (Job job in jobs)
            {
                // The cast forces a reference comparison, so jobs still match an object that has
                // been destroyed. The stopped action keeps its current values; no end values are
                // applied.
                if (job.target == (object)go)
                {
                    job.done = true;
                }
            }
        }

        private sealed class Runner : MonoBehaviour
        {
            private void Update()
            {
                foreach (Job job in jobs.ToArray())
                {
                    if (job.done || job.frame >= Time.frameCount)
                    {
                        continue;
                    }
                    // Unity's overloaded equality makes a destroyed target compare equal to null.
                    if (job.target == null)
                    {
                        job.done = true;
                        continue;
                    }
                    // An exception ends only this job and is logged; the other jobs keep running.
                    try
                    {
                        if (!job.started)
                        {
                            job.started = true;
                            job.action.Start(job.target);
                        }
                        if (job.action.Step(Time.deltaTime) >= 0)
                        {
                            job.done = true;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        job.done = true;
                    }
                }
                // Finished and stopped jobs are removed after the loop, never during it.
                jobs.RemoveAll(job => job.done);
            }
        }
    }
}
