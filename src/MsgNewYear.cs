using System.Collections.Generic;

namespace Fish
{
    /// <summary>New year beast event state (game_enterCNYDefend).</summary>
    public class MsgNewYearBattle
    {
        public int can_get_bfirecracker;
        public int isReceived;
        public int big_firecrackers;
        public int nian_hp;
        public int nian_full_hp;
        public Dictionary<string, int> vipPrivilege;
        public Dictionary<string, int> fishDrop;
    }

    /// <summary>A hit on the new year beast (game_hitNian).</summary>
    public class MsgNewYearHitNian
    {
        public int reason;
        public int damage;
        public List<MsgGiftItem> rwx;
        public MsgArtifactAddition artifactAddition;
    }
}
