namespace Fish
{
    /// <summary>Newbie reward state (new_user_envelopes_info).</summary>
    public class MsgNewBieRewardInfo
    {
    }

    /// <summary>Newbie reward lottery result (game_new_user_fowfmpqft_lottery).</summary>
    public class MsgNewBieRewardLottery
    {
        public long userId;
        public int code;
    }

    /// <summary>Newbie reward exchange result (game_new_user_fowfmpqft_huanqu).</summary>
    public class MsgNewBieRewardHuanqu
    {
        public long userId;
        public int code;
    }
}
