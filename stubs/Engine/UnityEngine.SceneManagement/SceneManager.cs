// Stand-in for UnityEngine.SceneManagement: LoadScene works as in Unity (at the end of the frame the
// scene's objects go, except those kept by DontDestroyOnLoad), and the new scene's root objects
// are made by the builder registered for its name, which the host fills in for each scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Scene name to the code that makes that scene's root objects.</summary>
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        private static Scene active;
        private static string pending;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            string sceneName = pending;
            pending = null;
            foreach (GameObject root in GameObject.roots.ToArray())
            {
                if (!root.keptOnLoad)
                {
                    root.DestroyNow();
                }
            }
            active = new Scene { name = sceneName };
            builders[sceneName]();
        }
    }
}
