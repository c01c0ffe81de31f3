using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Loads asset bundles by file name, the downloaded copy in the versioned persistent folder
    /// before the packaged one, keeps them until released, and takes prefabs, sprites, fonts and
    /// text tables out of them.
    /// </summary>
    public static class Asset
    {
        private static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// The loaded bundle of that file, or null when neither copy of it exists yet.
        /// </summary>
        public static AssetBundle LoadBundle(string name)
        {
            AssetBundle bundle;
            if (bundles.TryGetValue(name, out bundle))
            {
                return bundle;
            }
            string path = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, name);
            if (!File.Exists(path))
            {
                path = System.IO.Path.Combine(Application.streamingAssetsPath, name);
            }
            bundle = AssetBundle.LoadFromFile(path);
            if (bundle != null)
            {
                bundles[name] = bundle;
            }
            return bundle;
        }

        public static void Preload(string name)
        {
            LoadBundle(name);
        }

        /// <summary>
        /// Unloads the bundle, so the next load reads the file again (e.g. after a download);
        /// objects already taken from it stay.
        /// </summary>
        public static void Release(string name)
        {
            AssetBundle bundle;
            if (bundles.TryGetValue(name, out bundle))
            {
                bundle.Unload(false);
                bundles.Remove(name);
            }
        }

        public static void ReleaseAll()
        {
            foreach (AssetBundle bundle in bundles.Values)
            {
                bundle.Unload(false);
            }
            bundles.Clear();
        }

        /// <summary>
        /// Instantiates the prefab under parent and names the copy after the prefab; null when the
        /// bundle or the prefab is missing.
        /// </summary>
        public static GameObject LoadPrefab(Transform parent, string bundleName, string name)
        {
            AssetBundle bundle = LoadBundle(bundleName);
            GameObject prefab = bundle != null ? bundle.LoadAsset<GameObject>(name) : null;
            if (prefab == null)
            {
                Debug.LogError("prefab " + name + " not found in " + bundleName);
                return null;
            }
            GameObject go = Object.Instantiate(prefab, parent, false);
            go.name = prefab.name;
            return go;
        }

        public static T LoadPrefab<T>(Transform parent, string bundleName, string name) where T : Component
        {
            GameObject go = LoadPrefab(parent, bundleName, name);
            return go != null ? go.GetComponent<T>() : null;
        }

        public static Sprite LoadSprite(string bundleName, string name)
        {
            AssetBundle bundle = LoadBundle(bundleName);
            return bundle != null ? bundle.LoadAsset<Sprite>(name) : null;
        }

        public static Font LoadFnt(string name, string bundleName = "fnt")
        {
            AssetBundle bundle = LoadBundle(bundleName);
            return bundle != null ? bundle.LoadAsset<Font>(name) : null;
        }

        /// <summary>
        /// The text of the first loaded bundle's text asset of that name, or null if none has it.
        /// </summary>
        public static string LoadText(string name)
        {
            foreach (AssetBundle bundle in bundles.Values)
            {
                TextAsset text = bundle.LoadAsset<TextAsset>(name);
                if (text != null)
                {
                    return text.text;
                }
            }
            Debug.LogError("text asset " + name + " not found in the loaded bundles");
            return null;
        }
    }
}
