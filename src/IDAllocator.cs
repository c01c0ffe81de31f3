using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// Hands out ids from min to max (both included), each to one holder at a time: Alloc gives the
    /// lowest free id, Free gives one back, Reset frees them all.
    /// </summary>
    public class IDAllocator
    {
        private readonly int min;
        private readonly int max;
        private readonly HashSet<int> used = new HashSet<int>();

        public IDAllocator(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        /// <summary>The lowest free id, now taken; -1 when every id is taken.</summary>
        public int Alloc()
        {
            for (int id = min; id <= max; id++)
            {
                if (used.Add(id))
                {
                    return id;
                }
            }
            return -1;
        }

        public void Free(int id)
        {
            used.Remove(id);
        }

        public void Reset()
        {
            used.Clear();
        }
    }
}
