/*
 * Lets the player pick an avatar: a button's name goes into a fixed address template sent through
 * NetSender.ChangeHead, and the window destroys itself when user_chg_purl arrives.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UserInfoHead : WindowBase
    {
        void OnEnable()
        {
            EventCenter.Listen("user_chg_purl", OnUserChgPurl);
        }

        void OnDisable()
        {
            EventCenter.Ignore("user_chg_purl", OnUserChgPurl);
        }

        public void OnBtnHead(string head)
        {
            NetSender.ChangeHead(
                string.Format("https://assets.example/u2d/avatar/{0}.png", head));
        }

        void OnUserChgPurl(object[] arr)
        {
            Destroy(gameObject);
        }
    }
}
