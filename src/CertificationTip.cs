using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The real-name limit tip of the lobby. ShowAdultLimit tells the player that today's play
    /// time allowed to a minor is used up; its OK button quits the game, as there is nothing
    /// left to play today.
    /// </summary>
    public class CertificationTip : WindowBase
    {
        public Text tips;

        public void ShowAdultLimit()
        {
            tips.text = "您今日的游戏时间已达上限。根据国家新闻出版署《关于防止未成年人沉迷网络游戏的通知》要求，我们将暂停为您提供游戏服务，请合理安排游戏时间。";
        }

        public void OnBtnOK()
        {
            Application.Quit();
        }
    }
}
