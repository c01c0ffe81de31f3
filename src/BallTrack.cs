using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The path of one ballinko drop. The server sends it as the column the ball passes at each
    /// peg row, comma-separated ("3,4,3,2"); parsing a path makes it Ballinko's current track.
    /// </summary>
    public class BallTrack
    {
        /// <summary>The column at each row, top to bottom.</summary>
        public List<int> columns = new List<int>();

        public void Parse(string path)
        {
            columns.Clear();
            if (!string.IsNullOrEmpty(path))
            {
                foreach (string part in path.Split(','))
                {
                    if (int.TryParse(part.Trim(), out int column))
                    {
                        columns.Add(column);
                    }
                }
            }
            Ballinko.inst.track = this;
        }
    }
}
