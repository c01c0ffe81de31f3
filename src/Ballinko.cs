using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The ballinko game: balls and chips, the bucket pool, and the last drop with its track.
    /// </summary>
    public class Ballinko
    {
        public static Ballinko inst = new Ballinko();

        public int ballNum;
        public int chipNum;
        public List<int> buckets;
        public int beginBucket;
        public int endBucket;
        /// <summary>The path of the last drop, set by BallTrack.Parse.</summary>
        public BallTrack track;
    }
}
