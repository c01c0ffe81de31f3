using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// A swim path: the points a fish passes, in the fish view's units (origin at the table's
    /// centre), and the seconds after entering at which it reaches each, the last being the time
    /// it leaves. Between two points the fish goes in a straight line at an even speed. The paths
    /// come from the tab-separated table ct_fish_path of the loaded bundles: header
    /// "path_id points times", points as "x,y;x,y;...", times as "0,4.5,...", one per point.
    /// </summary>
    public class Path
    {
        private static readonly Dictionary<int, Path> paths = new Dictionary<int, Path>();

        public int pathId;
        public List<Vector2> path;
        public List<double> times;

        /// <summary>
        /// Reads ct_fish_path again, replacing the paths read before. A row without a point, or
        /// whose times do not match its points one for one, is left out with a warning.
        /// </summary>
        public static void Init()
        {
            paths.Clear();
            string text = Asset.LoadText("ct_fish_path");
            if (text == null)
            {
                return;
            }
            string[] lines = text.Replace("\r", "").Split('\n');
            string[] headers = lines[0].Split('\t');
            int idCol = Array.IndexOf(headers, "path_id");
            int pointsCol = Array.IndexOf(headers, "points");
            int timesCol = Array.IndexOf(headers, "times");
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cols = lines[i].Split('\t');
                if (cols.Length != headers.Length)
                {
                    continue;
                }
                Path p = new Path();
                p.pathId = int.Parse(cols[idCol]);
                p.path = new List<Vector2>();
                foreach (string pt in cols[pointsCol].Split(';'))
                {
                    string[] xy = pt.Split(',');
                    p.path.Add(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
                }
                p.times = new List<double>();
                foreach (string t in cols[timesCol].Split(','))
                {
                    p.times.Add(double.Parse(t, CultureInfo.InvariantCulture));
                }
                if (p.path.Count == 0 || p.times.Count != p.path.Count)
                {
                    Debug.LogWarning("path " + p.pathId + ": " + p.path.Count + " points but " + p.times.Count + " times");
                    continue;
                }
                paths[p.pathId] = p;
            }
        }

        /// <summary>The path of that id, or null when there is none.</summary>
        public static Path Get(int pathId)
        {
            Path p;
            paths.TryGetValue(pathId, out p);
            return p;
        }

        /// <summary>
        /// Where a fish is that many seconds after entering the path, and the direction it swims
        /// there (not normalised; zero on a single-point path). Before the start it is at the
        /// first point, after the end at the last.
        /// </summary>
        public Vector2 GetPoint(double time, out Vector2 direction)
        {
            int last = path.Count - 1;
            if (last == 0)
            {
                direction = Vector2.zero;
                return path[0];
            }
            int seg = 0;
            while (seg < last - 1 && time >= times[seg + 1])
            {
                seg++;
            }
            direction = path[seg + 1] - path[seg];
            double span = times[seg + 1] - times[seg];
            double f = span > 0 ? (time - times[seg]) / span : 1;
            f = Math.Max(0, Math.Min(1, f));
            return path[seg] + direction * (float)f;
        }
    }
}
