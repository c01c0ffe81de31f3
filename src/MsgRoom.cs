using System.Collections.Generic;

namespace Fish
{
    /// <summary>Game rooms, sent after login (room_list): each room's entry limits.</summary>
    public class MsgRoomList
    {
        public List<Room> rooms;

        /// <summary>A room: the lowest weapon and the gold needed to enter it.</summary>
        public class Room
        {
            public int roomId;
            public int minWeapon;
            public long minGold;
        }
    }

    /// <summary>Quick start result (quick_start).</summary>
    public class MsgQuickStart
    {
        public int reason;
    }
}
