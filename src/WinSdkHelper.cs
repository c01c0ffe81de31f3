/*
 * A lazily created singleton that applies SDK replies, dispatched by their cmd string, to the
 * WindowSdkInfo singleton; other commands are ignored. A login reply copies the account fields
 * from the JSON string in oprInfo. A token reply stores the token and forwards it, extended with
 * those account fields, to the SDK interface's login call, so the login reply must be handled
 * first or those fields are null. A false oprVal leaves the stored data untouched.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

namespace Fish
{
    public class WinSdkHelper
    {
        private static WinSdkHelper _instance;
        public static WinSdkHelper instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WinSdkHelper();
                }
                return _instance;
            }
        }

        public void parseCmd(JObject msg)
        {
            string cmd = msg.GetValue("cmd").Value<string>();
            switch (cmd)
            {
                case "sdkLogin":
                    _parseSdkLogin(msg);
                    break;
                case "sdkGetToken":
                    _parseSdkGetToken(msg);
                    break;
            }
        }

        private void _parseSdkLogin(JObject msg)
        {
            bool oprVal = msg.GetValue("oprVal").Value<bool>();
            if (!oprVal)
                return;
            
            WindowSdkInfo sdkInfo = WindowSdkInfo.instance;
            string oprInfo = msg.GetValue("oprInfo").Value<string>();
            // oprInfo is JSON text inside the message, so it is parsed a second time; malformed
            // text throws JsonReaderException, which is left to the caller.
            JObject infoObj = JObject.Parse(oprInfo);
            string loginType = infoObj.GetValue("Type").Value<string>();
            string loginName = infoObj.GetValue("LoginName").Value<string>();
            string userName = infoObj.GetValue("UserName").Value<string>();
            string userToken = infoObj.GetValue("UserToken").Value<string>();
            string userId = infoObj.GetValue("UserID").Value<string>();
            string authYId = infoObj.GetValue("AuthYid").Value<string>();

            sdkInfo.loginType = loginType;
            sdkInfo.loginName = loginName;
            sdkInfo.userName = userName;
            sdkInfo.userToken = userToken;
            sdkInfo.userId = userId;
            sdkInfo.authYId = authYId;
            Debug.Log("Token00: userId = " + sdkInfo.userId + " authYid = " + sdkInfo.authYId);
        }

        private void _parseSdkGetToken(JObject msg)
        {
            bool oprVal = msg.GetValue("oprVal").Value<bool>();
            if (!oprVal)
                return;

            WindowSdkInfo sdkInfo = WindowSdkInfo.instance;
            string oprInfo = msg.GetValue("oprInfo").Value<string>();

            JObject infoObj = JObject.Parse(oprInfo);
            // The token replaces any token stored by the earlier login reply.
            sdkInfo.userToken = infoObj.GetValue("token").Value<string>();
            Debug.Log("Token11 : received");

            // JObject.Add throws if the reply already holds one of these keys.
            infoObj.Add("ch_yid", sdkInfo.authYId);
            infoObj.Add("ch_login_name", sdkInfo.loginName);
            infoObj.Add("ch_user_name", sdkInfo.userName);
            infoObj.Add("ch_login_type", sdkInfo.loginType);
            infoObj.Add("ch_uid", sdkInfo.userId);

            Framework4Unity.Instance.sdkInterface.Game360Login(infoObj);
        }   
    }
}
