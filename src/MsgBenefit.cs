namespace Fish
{
    /// <summary>bkrpt: a seat went bankrupt.</summary>
    public class MsgBankRupt
    {
        public int seatId;
    }

    /// <summary>fish_benefits_useup: the relief grants are used up.</summary>
    public class MsgBenefitsUseUp
    {
    }

    /// <summary>fish_benefits_countdown: the relief countdown.</summary>
    public class MsgBenefitsCountDown
    {
    }

    /// <summary>fish_benefits_yesterday_send: yesterday's relief.</summary>
    public class MsgBenefitsYesterday
    {
    }

    /// <summary>fish_benefits_get: a relief grant was received.</summary>
    public class MsgBenefitsGet
    {
    }

    /// <summary>fish_benefits_timesLeft: the relief grants left.</summary>
    public class MsgBenefitsLeftTime
    {
    }
}
