using System;
using System.Collections.Generic;
using System.Globalization;

namespace Fish
{
    /// <summary>
    /// The fish groups the server sends by name (add_group's grpId, a summon's group): each a list
    /// of waves, the fish of the group in order. They come from the tab-separated table
    /// ct_fish_track of the loaded bundles, one row per wave: header "track fish_res_id path_id
    /// delay", delay being the seconds after the group enters; the rows of a track give its fish in
    /// order, so the n-th row's fish has the group's first fish id plus n.
    /// </summary>
    public static class Track
    {
        private static readonly Dictionary<string, List<FishWave>> tracks = new Dictionary<string, List<FishWave>>();

        /// <summary>Reads ct_fish_track again, replacing the tracks read before.</summary>
        public static void Init()
        {
            tracks.Clear();
            string text = Asset.LoadText("ct_fish_track");
            if (text == null)
            {
                return;
            }
            string[] lines = text.Replace("\r", "").Split('\n');
            string[] headers = lines[0].Split('\t');
            int trackCol = Array.IndexOf(headers, "track");
            int fishCol = Array.IndexOf(headers, "fish_res_id");
            int pathCol = Array.IndexOf(headers, "path_id");
            int delayCol = Array.IndexOf(headers, "delay");
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cols = lines[i].Split('\t');
                if (cols.Length != headers.Length)
                {
                    continue;
                }
                List<FishWave> waves;
                if (!tracks.TryGetValue(cols[trackCol], out waves))
                {
                    waves = new List<FishWave>();
                    tracks[cols[trackCol]] = waves;
                }
                FishWave wave = new FishWave();
                wave.fishId = waves.Count;
                wave.fishResId = int.Parse(cols[fishCol]);
                wave.pathId = int.Parse(cols[pathCol]);
                wave.enterTime = double.Parse(cols[delayCol], CultureInfo.InvariantCulture);
                waves.Add(wave);
            }
            foreach (List<FishWave> waves in tracks.Values)
            {
                for (int i = 0; i < waves.Count; i++)
                {
                    waves[i].isLastWave = waves.FindIndex(i + 1, w => w.fishResId == waves[i].fishResId) < 0;
                }
            }
        }

        /// <summary>The waves of that track in order, or null for a track not in the table.</summary>
        public static List<FishWave> GetWaves(string trackName)
        {
            List<FishWave> waves;
            tracks.TryGetValue(trackName, out waves);
            return waves;
        }
    }
}
