using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fish.Tests
{
    /// <summary>Drives the engine stand-in in-process: a fresh empty scene, then fixed frames.</summary>
    public static class Fixture
    {
        public const float Step = 1f / 30;

        /// <summary>Keeps what the tests download and save out of the user's data folder.</summary>
        [ModuleInitializer]
        internal static void UseTemporaryDataFolder()
        {
            Environment.SetEnvironmentVariable("FISH_DATA", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fish-tests-" + Environment.ProcessId));
        }

        /// <summary>Loads an empty scene, so nothing of an earlier test is left.</summary>
        public static void EmptyScene()
        {
            // What an earlier test left goes first, so none of its scripts runs in this test's
            // frames, and with it what it kept across scenes (Global, NetMonitor, ...); the
            // singletons make theirs again when next asked.
            DestroyAll();
            UnbindHandler();
            SceneManager.builders["empty"] = () => { };
            SceneManager.LoadScene("empty");
            Screen.SetResolution(1136, 640, true);
            PlayerLoop.Frame(Step);
            DestroyAll();
        }

        /// <summary>
        /// Handler's bindings go too: the game binds them once, at its one boot, and each test
        /// binds them again (HandlerTests.Bind, or the boot it runs).
        /// </summary>
        private static void UnbindHandler()
        {
            foreach (Type type in new[] { typeof(NetCenter), typeof(EventCenter) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                {
                    if (field.GetValue(null) is IDictionary table)
                    {
                        foreach (object list in table.Values)
                        {
                            IList delegates = list as IList;
                            for (int i = delegates == null ? -1 : delegates.Count - 1; i >= 0; i--)
                            {
                                if (((Delegate)delegates[i]).Target == Handler.inst)
                                {
                                    delegates.RemoveAt(i);
                                }
                            }
                        }
                    }
                }
            }
            HandlerTests.bound = false;
        }

        private static void DestroyAll()
        {
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (t && t.parent == null)
                {
                    UnityEngine.Object.DestroyImmediate(t.gameObject);
                }
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.Frame(Step);
            }
        }

        /// <summary>Runs frames, with real time passing for network work, until done or ten seconds.</summary>
        public static void FramesUntil(Func<bool> done)
        {
            DateTime deadline = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < deadline)
            {
                PlayerLoop.Frame(Step);
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>A UI canvas of the given size, as the scenes hold one.</summary>
        public static GameObject Canvas(float width, float height)
        {
            GameObject canvas = new GameObject("Canvas", typeof(Canvas));
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            return canvas;
        }
    }
}
