using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The bankruptcy relief: whether the local player is bankrupt, when the next grant comes and
    /// how many are left today. Each relief message updates it and raises its event
    /// (benefit_countdown, benefit_get and benefit_yesterday with the gold, benefit_useup,
    /// benefit_times_left); gold back above zero ends it (benefit_end).
    /// </summary>
    public class Benefit
    {
        public static readonly Benefit inst = new Benefit();
        public static bool isBankrupt;

        /// <summary>Time.time at which the next grant comes; 0 when none is counting down.</summary>
        public float grantTime;
        public int timesLeft;

        /// <summary>Seconds until the next grant, never below 0.</summary>
        public int CountDown
        {
            get { return grantTime > 0 ? Mathf.Max(0, Mathf.CeilToInt(grantTime - Time.time)) : 0; }
        }

        public void HandleBenefitCountDownMsg(MsgBenefitsCountDown msg)
        {
            grantTime = Time.time + msg.seconds;
            EventCenter.Trigger("benefit_countdown", msg.seconds);
        }

        public void HandleBenefitGetMsg(MsgBenefitsGet msg)
        {
            grantTime = 0;
            EventCenter.Trigger("benefit_get", msg.chip);
        }

        public void HandleBenefitUseUpMsg(MsgBenefitsUseUp msg)
        {
            grantTime = 0;
            timesLeft = 0;
            EventCenter.Trigger("benefit_useup");
        }

        public void HandleBenefitYesterdayMsg(MsgBenefitsYesterday msg)
        {
            EventCenter.Trigger("benefit_yesterday", msg.chip);
        }

        public void HandleBenefitTimesLeftMsg(MsgBenefitsLeftTime msg)
        {
            timesLeft = msg.timesLeft;
            EventCenter.Trigger("benefit_times_left", msg.timesLeft);
        }

        /// <summary>The local player has gold again: no longer bankrupt, no grant pending.</summary>
        public void SetGoldInfoChange()
        {
            if (!isBankrupt)
            {
                return;
            }
            isBankrupt = false;
            grantTime = 0;
            EventCenter.Trigger("benefit_end");
        }
    }
}
