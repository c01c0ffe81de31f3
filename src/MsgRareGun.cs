namespace Fish
{
    /// <summary>Battery upgrade to a rare gun (game_deal_new_battery_level_up).</summary>
    public class MsgNewBattreryLevelUp
    {
        public long userId;
        public int code;
        public int rareGunId;
    }
}
