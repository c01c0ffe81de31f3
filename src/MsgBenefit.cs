namespace Fish
{
    /// <summary>bkrpt: a seat went bankrupt.</summary>
    public class MsgBankRupt
    {
        public int seatId;
    }

    /// <summary>fish_benefits_useup: the relief grants of the day are used up.</summary>
    public class MsgBenefitsUseUp
    {
    }

    /// <summary>fish_benefits_countdown: seconds until the next relief grant.</summary>
    public class MsgBenefitsCountDown
    {
        public int seconds;
    }

    /// <summary>fish_benefits_yesterday_send: the relief gold sent for yesterday.</summary>
    public class MsgBenefitsYesterday
    {
        public int chip;
    }

    /// <summary>fish_benefits_get: a relief grant of gold was received.</summary>
    public class MsgBenefitsGet
    {
        public int chip;
    }

    /// <summary>fish_benefits_timesLeft: the relief grants left today.</summary>
    public class MsgBenefitsLeftTime
    {
        public int timesLeft;
    }
}
