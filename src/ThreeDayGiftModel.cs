/*
 * Holds the new-user three-day gift state in a lazily created singleton. First access to inst
 * registers handlers for three server replies. The activity-info reply sets canShow, isEndorse,
 * reward_day and isRewardClaimed, then fires EVT_REFRESH_THREE_DAY_UI. The reward reply shows the
 * items received and then asks for activity info again. The LED reply appends broadcast lines to
 * ledItems. The Req methods send the matching requests, and their replies arrive later through
 * NetCenter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Fish
{
    public class ThreeDayGiftModel
    {
        /// <summary>
        /// Grows by one entry per message in each LED reply. OnActInfoBack asks for more lines
        /// whenever fewer than four remain.
        /// </summary>
        public Queue<LedItem> ledItems = new Queue<LedItem>();
        private static ThreeDayGiftModel _inst;
        public int reward_day;
        public bool isRewardClaimed;
        public bool isEndorse;
        public bool canShow;
        public string nextPopType;
        public static ThreeDayGiftModel inst
        {
            get
            {
                // Init runs once, on first access, and only then are the reply listeners
                // registered. inst must therefore be touched before any reply is expected.
                if (_inst == null)
                {
                    _inst = new ThreeDayGiftModel();
                    _inst.Init();
                }
                return _inst;
            }
        }
        private void Init()
        {
            NetCenter.Listen(ThreeDayGiftConst.MSG_ON_REWARD_INFO_BACK, OnRewardInfoBack);
            NetCenter.Listen(ThreeDayGiftConst.MSG_ON_ACT_INFO_BACK, OnActInfoBack);
            NetCenter.Listen(ThreeDayGiftConst.MSG_ON_LED_INFO_BACK, OnLedInfoBack);
        }
        private void OnLedInfoBack(object obj)
        {
            // Expects result.msgs to be an array. Each entry's show_type, user_name and
            // reward_name become one LedItem, appended in the order received.
            JObject jMsg = (JObject)obj;
            JObject jResult = (JObject)jMsg.GetValue("result");
            JArray jMsgs = (JArray)jResult.GetValue("msgs");
            for (int i = 0; i < jMsgs.Count; i++)
            {
                JObject item = (JObject)jMsgs[i];
                int show_type = (int)item.GetValue("show_type");
                string user_name = (string)item.GetValue("user_name");
                string reward_name = (string)item.GetValue("reward_name");
                LedItem ledItem = new LedItem(user_name, reward_name, show_type);
                ledItems.Enqueue(ledItem);
            }
        }

        public void Reset()
        {
        }

        private void OnActInfoBack(object obj)
        {
            JObject jMsg = (JObject)obj;
            JObject jResult = (JObject)jMsg.GetValue("result");
            int code = (int)jResult.GetValue("code");
            // A non-zero code hides the gift but still fires the refresh event, so the UI can
            // update.
            if (code != 0)
            {
                canShow = false;
                EventCenter.Trigger(ThreeDayGiftConst.EVT_REFRESH_THREE_DAY_UI);
                return;
            }
            canShow = true;
            int show_type = (int)jResult.GetValue("show_type");
            isEndorse = show_type == 1;
            // The server value is shifted by one, so 0 becomes reward_day 1. A today_state of 1
            // means today's reward is already claimed.
            reward_day = (int)jResult.GetValue("reward_day") + 1;
            int today_state = (int)jResult.GetValue("today_state");
            isRewardClaimed = today_state == 1;
            if (ledItems.Count < 4)
                ReqLedInfo();
            EventCenter.Trigger(ThreeDayGiftConst.EVT_REFRESH_THREE_DAY_UI);
        }
        private void OnRewardInfoBack(object obj)
        {
            JObject jMsg = (JObject)obj;
            JObject jResult = (JObject)jMsg.GetValue("result");

            int code = (int)jResult.GetValue("code");
            // A failed claim returns quietly, with no reward popup and no refresh.
            if (code != 0)
                return;

            JArray jRewards = (JArray)jResult.GetValue("rewards");
            List<MsgGiftItem> list = new List<MsgGiftItem>();
            for (int i = 0; i < jRewards.Count; i++)
            {
                JObject item = (JObject)jRewards[i];
                // Server item names are mapped to client item ids. The third argument is always -1
                // here.
                MsgGiftItem msg = new MsgGiftItem(Handler.GetItemIdInClient((string)item.GetValue("name")), (int)item.GetValue("count"), -1);
                list.Add(msg);
            }

            MsgArtifactAddition additions = null;
            // artifact_addition is optional. A bonus is built only when it carries an itemId, and
            // otherwise null is passed on.
            if (jResult["artifact_addition"] != null)
            {
                JObject addition = (JObject)jResult.GetValue("artifact_addition");
                if (addition["itemId"] != null)
                {
                    additions = new MsgArtifactAddition();
                    additions.itemId = Config.GetItemId((string)addition.GetValue("itemId"));
                    additions.ratio = (int)addition.GetValue("ratio");
                }
            }

            GameReward.Inst.ShowReward(list, additions);

            // Activity info is requested again so that the claimed state and the day refresh after
            // a claim.
            ReqActInfo();
        }
        public void ReqGetReward()
        {
            NetSender.SendFishMsg("game", "get_new_user_3day_gift_reward");
        }
        public void ReqActInfo()
        {
            NetSender.SendFishMsg("game", "get_new_user_3day_gift_info");
        }
        public void ReqLedInfo()
        {
            NetSender.SendFishMsg("game", "get_new_user_3day_gift_leds");
        }

        public class LedItem
        {
            public string strLed;
            public LedItem(string name, string reward, int type)
            {
                // A show_type of 1 picks the first box name and any other value picks the second.
                // The line uses rich-text colour tags around the player and reward names.
                string type_name = type == 1 ? "女神" : "开服";

                strLed = string.Format("恭喜【<color=#FAF36D>{0}</color>】3日登录在{1}宝箱中抽到了【<color=#49E43D>{2}</color>】",
                    name,
                    type_name,
                    reward
                    );
            }
        }
    }
}
