using System.Collections.Generic;

namespace Fish
{
    /// <summary>Bomb skill start, normal or super (nbomb_use, supper_nbomb_use).</summary>
    public class MsgNbombBegin
    {
        public int reason;
        public int seatId;
        public string str;
        public bool isUseDiamond;
    }

    /// <summary>Bomb skill thrown at a spot (nbomb_shot, supper_nbomb_shot).</summary>
    public class MsgNbombFire
    {
        public int seatId;
        public float x;
        public float y;
    }

    /// <summary>Bomb skill explosion: fish id to chips won (nbomb_explode, supper_nbomb_explode).</summary>
    public class MsgNbombExplode
    {
        public int seatId;
        public float x;
        public float y;
        public int win;
        public Dictionary<int, int> items;
    }
}
