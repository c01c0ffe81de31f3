namespace Fish
{
    /// <summary>Newbie reward state (new_user_envelopes_info): isOpen 1 while it runs; needCostChip the chips to fire before the next draw.</summary>
    public class MsgNewBieRewardInfo
    {
        public int isOpen;
        public long needCostChip;
    }

    /// <summary>Newbie reward lottery result (game_new_user_fowfmpqft_lottery); needCostChip the chips to fire before the next draw.</summary>
    public class MsgNewBieRewardLottery
    {
        public long userId;
        public int code;
        public long needCostChip;
    }

    /// <summary>Newbie reward exchange result (game_new_user_fowfmpqft_huanqu).</summary>
    public class MsgNewBieRewardHuanqu
    {
        public long userId;
        public int code;
    }
}
