using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The new player's three-day gift window: the day of the three and today's state, from
    /// ThreeDayGiftModel, and the winners' lines one at a time. The get button claims today's
    /// reward (once claimed, the window tells so); each refresh of the model redraws it, and
    /// closes it once the gift is over. Closing lets the lobby's next pop-up follow.
    /// </summary>
    public class ThreeDayGift : WindowBase
    {
        public Text textDay;
        public Text textState;
        public Text textLed;

        void Start()
        {
            Refresh();
            InvokeRepeating("NextLed", 0, 3);
        }

        private void OnEnable()
        {
            EventCenter.Listen(ThreeDayGiftConst.EVT_REFRESH_THREE_DAY_UI, OnEvtRefresh);
        }

        private void OnDisable()
        {
            EventCenter.Ignore(ThreeDayGiftConst.EVT_REFRESH_THREE_DAY_UI, OnEvtRefresh);
        }

        private void OnEvtRefresh(params object[] arr)
        {
            if (ThreeDayGiftModel.inst.canShow)
            {
                Refresh();
            }
            else
            {
                OnBtnClose();
            }
        }

        private void Refresh()
        {
            textDay.text = string.Format("第{0}天", ThreeDayGiftModel.inst.reward_day);
            textState.text = ThreeDayGiftModel.inst.isRewardClaimed ? "今日已领取" : "今日可领取";
        }

        /// <summary>The next winner's line, if any came; the last stays shown.</summary>
        private void NextLed()
        {
            if (ThreeDayGiftModel.inst.ledItems.Count > 0)
            {
                textLed.text = ThreeDayGiftModel.inst.ledItems.Dequeue().strLed;
            }
        }

        public void OnBtnGet()
        {
            if (ThreeDayGiftModel.inst.isRewardClaimed)
            {
                MessageTip.Inst.Show("今日奖励已领取，明天再来吧", 2f);
                return;
            }
            ThreeDayGiftModel.inst.ReqGetReward();
        }

        public void OnBtnClose()
        {
            CloseWindow();
            LobbyPopNotice.inst.ShowNotice();
        }
    }
}
