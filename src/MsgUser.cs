using System.Collections.Generic;

namespace Fish
{
    /// <summary>user_info: the user's profile.</summary>
    public class MsgUserInfo
    {
        public Udata udata;

        /// <summary>The profile: chip is the gold; items maps item id to count.</summary>
        public class Udata
        {
            public Dictionary<int, long> wingsInfo;
            public string name;
            public int sex;
            public string purl;
            public int level;
            public int exp;
            public int vipLevel;
            public int vipExp;
            public int vipExpNext;
            public int super_vip;
            public long chip;
            public long diamond;
            public long conch;
            public Dictionary<int, int> items;
        }
    }

    /// <summary>update_notify: which data changed on the server ("udata", "gdata", "item", "message").</summary>
    public class MsgUpdateNotify
    {
        public List<string> changes;
    }

    /// <summary>user_setSex: sex change result.</summary>
    public class MsgUserSex
    {
        public int code;
        public int sex;
    }

    /// <summary>user_setName: name change result.</summary>
    public class MsgUserSetName
    {
        public int code;
        public string name;
        public int isFree;
    }

    /// <summary>user_setPurl: head picture change result.</summary>
    public class MsgUserSetPurl
    {
        public int code;
        public string purl;
    }

    /// <summary>user_freeSetName: whether a free name change is available.</summary>
    public class MsgUserFreeSetName
    {
        public int code;
    }

    /// <summary>game_user_laser_box: rewards of an opened laser box.</summary>
    public class MsgUserLaserBox
    {
        public int code;
        public int gameId;
        public string action;
        public List<Reward> reward;

        public class Reward
        {
            public string name;
            public int count;
        }
    }

    /// <summary>vip_addChipTo: VIP top-up of the user's chips.</summary>
    public class MsgVipAddChipTo
    {
        public long toNum;
        public long artifactToNum;
    }
}
