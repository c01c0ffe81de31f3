using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The game rooms of room_list and their entry limits, and whether the lobby should start a
    /// game on its own when it opens next.
    /// </summary>
    public class RoomList
    {
        /// <summary>A room's entry limits: the lowest weapon and the gold needed.</summary>
        public class RoomInfo
        {
            public int roomId;
            public int minWeapon;
            public long minGold;
        }

        public static readonly RoomList inst = new RoomList();

        /// <summary>Set to have the lobby load the game scene once it opens.</summary>
        public bool autoQuickStart;

        private readonly Dictionary<int, RoomInfo> rooms = new Dictionary<int, RoomInfo>();

        /// <summary>
        /// Replaces the rooms with those of room_list; the lowest weapon of any room becomes the
        /// lowest weapon level (PlayerInfo.WeaponInfo.minWeaponId).
        /// </summary>
        public void Init(MsgRoomList msg)
        {
            rooms.Clear();
            if (msg.rooms == null)
            {
                return;
            }
            int minWeapon = int.MaxValue;
            foreach (MsgRoomList.Room room in msg.rooms)
            {
                rooms[room.roomId] = new RoomInfo { roomId = room.roomId, minWeapon = room.minWeapon, minGold = room.minGold };
                minWeapon = System.Math.Min(minWeapon, room.minWeapon);
            }
            if (rooms.Count > 0)
            {
                PlayerInfo.WeaponInfo.minWeaponId = minWeapon;
            }
        }

        /// <summary>The room with that id (28001, 28002, ...), or null.</summary>
        public RoomInfo GetRoomInfo(int roomId)
        {
            rooms.TryGetValue(roomId, out RoomInfo info);
            return info;
        }
    }
}
