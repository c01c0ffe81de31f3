using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Opens full views on the middle layer (UI.view), between the scene and the popups.
    /// </summary>
    public static class Middle
    {
        public static GameObject Show(string bundleName, string prefabName)
        {
            return Asset.LoadPrefab(UI.view, bundleName, prefabName);
        }
    }
}
