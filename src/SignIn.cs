/*
 * A daily sign-in window that lays out one reward cell per button from Sign.data. Sign.days counts
 * the days already signed. Cells before that index get a check mark, and the cell at that index
 * gets a highlight effect when Sign.canSign is set. The content then scrolls to the week row
 * holding the current day. Signing sends NetSender.Sign, and the evt_refresh_signin event, which
 * is subscribed only while the window is enabled, clears canSign and rebuilds every cell.
 * Disabling the window also shows the lobby notice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class SignIn : WindowBase
    {
        public RectTransform content;
        public Button[] buttons;
        public Text signDay;
        public GameObject btnSign;

        /// <summary>
        /// Holds the single highlight effect so that a refresh can destroy it before placing a new
        /// one.
        /// </summary>
        GameObject particle;
        int today;

        // Start is called before the first frame update
        void Start()
        {
            InitSignData();
            btnSign.SetActive(Sign.canSign);
        }

        void OnEvtRefreshSignIn(params object[] arr)
        {
            Sign.canSign = false;
            InitSignData();
        }

        void InitSignData()
        {
            // Removing the old effect first keeps only one highlight after a refresh moves the
            // current day forward.
            if (particle != null)
            {
				UnityEngine.GameObject.Destroy(particle);
                particle = null;
            }

            signDay.text = Sign.days.ToString();
            for (int i = 0; i < buttons.Length; ++i)
            {
                Transform cell = buttons[i].transform;
                Image img = cell.Find("icon").gameObject.GetComponent<Image>();
                Text txt = cell.Find("count").gameObject.GetComponent<Text>();
                Image check = cell.Find("check").gameObject.GetComponent<Image>();
                Image mask = cell.Find("mask").gameObject.GetComponent<Image>();
                // Sign.data is indexed by button position, so it needs at least as many entries as
                // there are buttons.
                var data = Sign.data[i];
				cell.gameObject.StopAllActions();

                if(data.special > 0)
                {
                    // Special rewards swap the cell background to the purple card.
                    buttons[i].GetComponent<Image>().sprite = Asset.LoadSprite("atlas_sign", "sign_card_purple");
                }

                Image ribbon = cell.Find("ribbon").GetComponent<Image>();
                // A zero double_value hides the ribbon; otherwise it shows the VIP level, so 3
                // becomes "VIP3".
                if (data.double_value == 0)
                {
                    ribbon.gameObject.SetActive(false);
                }
                else
                {
                    Text vip = ribbon.transform.Find("vip").gameObject.GetComponent<Text>();
                    vip.text = "VIP" + data.double_value;
                }        

                // With days = 2 and canSign set, cell 2 gets the effect, while cells 0 and 1 take
                // the check-mark path.
                if (Sign.days == i && Sign.canSign)
                {
                    particle = Asset.LoadPrefab(cell, "ui_effect", "sign_in_qiandao_liuguang");
                }
                else if (Sign.days > i)
                {
                    check.gameObject.SetActive(true);
                }
                img.sprite = Asset.LoadSprite("atlas_icon", Sign.data[i].icon);

                float scale = Sign.data[i].scale;
                img.transform.localScale = new Vector3(scale, scale, 1);

                // Wing items (ids 3901 to 3999) show their count as a number of days.
                if (data.itemId > 3900 && data.itemId < 4000)
                {
                    txt.text = "x" + Sign.data[i].count.ToString() + "天";
                }
                else
                {
                    txt.text = "x" + Sign.data[i].count.ToString();
                }

                // The received flag decides the check mark in the end: it overrides the days-based
                // check set above, and it greys out the whole cell.
                if(data.received)
                {
                    check.gameObject.SetActive(true);
                    var grayColor = new Color(0.41f, 0.41f, 0.41f);
                    buttons[i].GetComponent<Image>().color = grayColor;
                    img.color = grayColor;
                    txt.color = grayColor;
                    ribbon.color = grayColor;
                    cell.Find("day").gameObject.GetComponent<Text>().color = grayColor;
                    ribbon.transform.Find("vip").GetComponent<Text>().color = grayColor;
                    ribbon.transform.Find("label").GetComponent<Text>().color = grayColor;
                }
                else
                {
                    check.gameObject.SetActive(false);
                }
            }

            // Each week of seven cells is 174 units tall. For example, days = 9 gives 9 / 7 = 1
            // and a 174 offset. With days = 7, a pending sign gives 174, but after signing (6 / 7
            // = 0) the offset is 0. Integer division truncates toward zero, so days = 0 after
            // signing still gives 0.
            int value = ((Sign.canSign ? Sign.days : Sign.days - 1) / 7) * 174;
            content.anchoredPosition = new Vector2(0, value);
        }

        public void OnBtnVip()
        {
            Popup.Show("ui_lobby", "vip");
        }

        public void OnBtnDay(int day)
        {
            // Only the current day's cell, while unsigned, sends a request; taps on any other day
            // do nothing.
            if (Sign.days == day && Sign.canSign)
            {
                NetSender.Sign();
            }
        }

        public void OnBtnSign()
        {
            if (Sign.canSign)
            {
                btnSign.SetActive(false);//避免queue超过2
                NetSender.Sign();
            }
        }

        private void OnEnable()
        {
            // Ignore in OnDisable works with a fresh delegate because delegates with the same
            // target and method compare equal.
            EventCenter.Listen("evt_refresh_signin", new Action<object[]>(OnEvtRefreshSignIn));
        }

        private void OnDisable()
        {
            LobbyPopNotice.inst.ShowNotice();
            EventCenter.Ignore("evt_refresh_signin", new Action<object[]>(OnEvtRefreshSignIn));
        }
    }
}
