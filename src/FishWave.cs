namespace Fish
{
    /// <summary>
    /// One fish of a track: which fish (fishResId) swims which path (pathId) and when it enters.
    /// In a track (Track.GetWaves) fishId is the fish's place in its group and enterTime the
    /// seconds after the group enters; in the table's fish manager fishId is the fish's id at the
    /// table (the group's first id plus its place) and enterTime the table time it enters.
    /// </summary>
    public class FishWave
    {
        public int fishId;
        public int fishResId;
        public int pathId;
        public double enterTime;
        /// <summary>No later wave of the track brings the same fish (a boss's last pass).</summary>
        public bool isLastWave;
    }
}
