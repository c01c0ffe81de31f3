using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// How a kind of fish (fishResId) is shown: the bundle and prefab of its model, the FishView
    /// class that drives it (FishView or one of its FishView15xx kin) and the radius, in view
    /// units, that bullets and taps hit when its prefab names no body nodes. They come from the
    /// tab-separated table ct_fish_type of the loaded bundles: header "fish_res_id bundle prefab
    /// view radius".
    /// </summary>
    public class FishType
    {
        private static readonly Dictionary<int, FishType> types = new Dictionary<int, FishType>();

        public int fishResId;
        public string bundle;
        public string prefab;
        public Type view;
        public float radius;

        /// <summary>
        /// Reads ct_fish_type again, replacing the kinds read before. A view that names no
        /// FishView class is taken as FishView, with a warning.
        /// </summary>
        public static void Init()
        {
            types.Clear();
            string text = Asset.LoadText("ct_fish_type");
            if (text == null)
            {
                return;
            }
            string[] lines = text.Replace("\r", "").Split('\n');
            string[] headers = lines[0].Split('\t');
            int idCol = Array.IndexOf(headers, "fish_res_id");
            int bundleCol = Array.IndexOf(headers, "bundle");
            int prefabCol = Array.IndexOf(headers, "prefab");
            int viewCol = Array.IndexOf(headers, "view");
            int radiusCol = Array.IndexOf(headers, "radius");
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cols = lines[i].Split('\t');
                if (cols.Length != headers.Length)
                {
                    continue;
                }
                FishType type = new FishType();
                type.fishResId = int.Parse(cols[idCol]);
                type.bundle = cols[bundleCol];
                type.prefab = cols[prefabCol];
                type.view = Type.GetType(typeof(FishView).Namespace + "." + cols[viewCol]);
                if (type.view == null || !typeof(FishView).IsAssignableFrom(type.view))
                {
                    Debug.LogWarning("fish " + type.fishResId + ": no fish view " + cols[viewCol]);
                    type.view = typeof(FishView);
                }
                type.radius = float.Parse(cols[radiusCol], CultureInfo.InvariantCulture);
                types[type.fishResId] = type;
            }
        }

        /// <summary>The kind of that fish, or null when the table has none.</summary>
        public static FishType Get(int fishResId)
        {
            FishType type;
            types.TryGetValue(fishResId, out type);
            return type;
        }
    }
}
