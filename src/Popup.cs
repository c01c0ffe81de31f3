using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Opens windows from prefabs under the popup root (UI.popup) and keeps count of those still
    /// open.
    /// </summary>
    public class Popup
    {
        public static readonly Popup inst = new Popup();

        private readonly List<GameObject> views = new List<GameObject>();

        /// <summary>
        /// The new window, or null when its bundle or prefab is missing.
        /// </summary>
        public static GameObject Show(string bundleName, string prefabName)
        {
            GameObject view = Asset.LoadPrefab(UI.popup, bundleName, prefabName);
            if (view != null)
            {
                inst.views.Add(view);
            }
            return view;
        }

        /// <summary>
        /// The window's component T, or null as Show.
        /// </summary>
        public static T Show<T>(string bundleName, string prefabName) where T : Component
        {
            GameObject view = Show(bundleName, prefabName);
            return view != null ? view.GetComponent<T>() : null;
        }

        /// <summary>
        /// How many of the windows opened here are still open and shown.
        /// </summary>
        public int GetListViewCount()
        {
            views.RemoveAll(view => view == null);
            return views.FindAll(view => view.activeInHierarchy).Count;
        }
    }
}
