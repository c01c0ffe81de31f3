/*
 * Drives a real-name verification window with tips, verification-code, ID card and done panels,
 * keeping one active at a time. On enable it subscribes to two SDK success events and picks the
 * starting panel from the current scene, and on disable it unsubscribes. Button handlers check
 * phone, code or ID input with Utils before passing it to the SDK interface, and the success
 * events move the window forward or close it. Closing while Me.authenLimit is positive also closes
 * the network connection and loads the login scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class Authentication: WindowBase
    {

        public Text tips_text;

        public GameObject tips_panel;
        public GameObject vcode_panel;
        public GameObject card_panel;
        public GameObject ok_panel;

        public InputField mobileIF;
        public InputField vcode;
        public InputField user_name;
        public InputField icard;

        public GameObject closeBtn;

        /// <summary>
        /// Write-only shortcut that sets the tips label's text.
        /// </summary>
        public string tips
        {
            set
            {
                this.tips_text.text = value;
            }
        }

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Subscribing here instead of in Start means a window hidden with SetActive(false) and
        /// shown again subscribes again, and OnDisable removes the same pair.
        /// </summary>
        private void OnEnable()
        {
            EventCenter.Listen("bind_sns_id_succ", OnSdkBindSnidSuccess);
            EventCenter.Listen("do_useridentify_success", OnSdkDoUserIdentifySuccess);

            // Outside the login scene the close button is hidden and the window opens directly on
            // the ID card panel.
            if (Global.currentScene == "login")
            {
                tips_panel.SetActive(true);
                vcode_panel.SetActive(false);
                card_panel.SetActive(false);
                ok_panel.SetActive(false);
            }
            else
            {
                this.closeBtn.SetActive(false);

                tips_panel.SetActive(false);
                vcode_panel.SetActive(false);
                card_panel.SetActive(true);
                ok_panel.SetActive(false);
            }
        }

        private void OnDisable()
        {
            EventCenter.Ignore("bind_sns_id_succ", OnSdkBindSnidSuccess);
            EventCenter.Ignore("do_useridentify_success", OnSdkDoUserIdentifySuccess);
        }
        

        public void OnCloseBtn() {

            this.gameObject.SetActive(false);

            // With a positive Me.authenLimit, closing also closes the network connection and loads
            // the login scene; otherwise the window only hides.
            if (Me.authenLimit > 0)
            {
                NetMonitor.Inst.Close();
                SceneLoading.LoadScene("login", null);
            }
            
            

        }

        public void OnGoBtn() {

            // When Global.realNameSdk equals one specific SDK name the in-window ID card form is
            // used; any other value opens that SDK's own verification view.
            if( Global.realNameSdk.Equals("tuyoo")) 
            {
                tips_panel.SetActive(false);
                vcode_panel.SetActive(false);
                card_panel.SetActive(true);
                ok_panel.SetActive(false);
            }
            else
            {
                Framework4Unity.Instance.sdkInterface.showSDKAuthView(Global.realNameSdk);
            }
        }
        public void OnSendVcodeBtn()
        {
            if (Utils.CheckPhoneNumberFormat(mobileIF.text))
            {
                // The phone number format is checked before the code request, whose callback is an
                // empty delegate, and a bad number shows a two-second tip instead.
                Framework4Unity.Instance.sdkInterface.getV5LoginVerifyCode(mobileIF.text, delegate { });
            }
            else
            {
                MessageTip.Inst.Show("手机号验证码错误", 2f);
            }
        }
        public void OnBindUserBtn()
        {
            if (Utils.CheckPhoneNumberFormat(mobileIF.text) && Utils.CheckVerificationCodeFormat(vcode.text))
            {
                Framework4Unity.Instance.sdkInterface.binbSnid(mobileIF.text, vcode.text, Me.userId.ToString());
            }
            else
            {
                MessageTip.Inst.Show("手机号验证码错误", 2f);
            }
        }
        /// <summary>
        /// 实名认证绑定手机号成功回调
        /// </summary>
        public void OnSdkBindSnidSuccess(object[] arr)
        {

            tips_panel.SetActive(false);
            vcode_panel.SetActive(false);
            card_panel.SetActive(true);
            ok_panel.SetActive(false);
        }

        public void OnUserIdentify()
        {

            // Either the 15- or the 18-character ID card format is accepted; anything else shows a
            // message box and nothing is sent to the SDK.
            if (Utils.CheckIDCard15(icard.text) || Utils.CheckIDCard18(icard.text))
            {
                Framework4Unity.Instance.sdkInterface.DoUserIdentify(user_name.text, icard.text);
            }
            else
            {
                MessageBox.Inst.Show("身份证格式错误,请检查您的输入！");
            }
        }
        /// <summary>
        /// 实名认证成功回调
        /// </summary>
        public void OnSdkDoUserIdentifySuccess(object[] arr)
        {

            MessageBox.Inst.Show("恭喜您实名认证通过，奖励已发送至您的邮箱，请注意查收！");
            Me.authenLimit = 0;
            this.gameObject.SetActive(false);

            if (Me.authenLimit > 0)
            {
                NetMonitor.Inst.Close();
                SceneLoading.LoadScene("login", null);
            }
        }
    }
}
