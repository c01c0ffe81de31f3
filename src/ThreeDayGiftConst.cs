/*
 * Holds the server message names the three-day gift model listens for and the local event it fires
 * after refreshing its state.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

namespace Fish
{
    public class ThreeDayGiftConst
    {
        public static string MSG_ON_REWARD_INFO_BACK = "game_get_new_user_3day_gift_reward";
        public static string MSG_ON_ACT_INFO_BACK = "game_get_new_user_3day_gift_info";
        public static string MSG_ON_LED_INFO_BACK = "game_get_new_user_3day_gift_leds";
        public static string EVT_REFRESH_THREE_DAY_UI = "EVT_REFRESH_THREE_DAY_UI";
    }
}
