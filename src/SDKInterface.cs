using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The bridge to the platform's native SDK (sign-in, payment, real name, sharing, support chat).
    /// Each platform's bridge overrides what its SDK does its own way; everything else goes to the
    /// native side as a JSON command {"cmd": member name, args...} through CallNativeCommand. The
    /// native side answers by a message to Framework4Unity, whose "cmd" is the event triggered.
    /// </summary>
    public abstract class SDKInterface
    {
        public DeviceInfo deviceInfo;

        /// <summary>Set once the native one-tap login has pre-fetched the phone number.</summary>
        public bool ShanyanPregetComplete;

        /// <summary>Hands a JSON command to the native SDK; without one it is only logged.</summary>
        public virtual void CallNativeCommand(string data)
        {
            Debug.LogWarning("No native SDK for: " + data);
        }

        /// <summary>Sends {"cmd": cmd} with the given name, value pairs.</summary>
        private void Send(string cmd, params object[] namesAndValues)
        {
            JObject js = new JObject(new JProperty("cmd", cmd));
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                js.Add(new JProperty((string)namesAndValues[i], namesAndValues[i + 1]));
            }
            CallNativeCommand(js.ToString());
        }

        public virtual void initSdk()
        {
            Send("initSdk");
        }

        public virtual void UnInitSdk()
        {
            Send("UnInitSdk");
        }

        // ---- sign-in: the native side answers login_success_ret, login_failed_ret or login_cancel_ret ----

        public virtual void loginByGuest()
        {
            Send("loginByType", "loginType", "tyGuest");
        }

        public virtual void loginByType(string loginType)
        {
            Send("loginByType", "loginType", loginType);
        }

        public virtual void loginByToken(string token)
        {
            Send("loginByToken", "token", token);
        }

        public virtual void shanyanLogin()
        {
            Send("shanyanLogin");
        }

        public virtual void showSdkLoginUI()
        {
            Send("showSdkLoginUI");
        }

        public virtual void showLocalAccount()
        {
            Send("showLocalAccount");
        }

        public virtual void getGameLoginType()
        {
            Send("getGameLoginType");
        }

        public virtual void upgradeAccount()
        {
            Send("upgradeAccount");
        }

        public virtual void getSnsInfo(string typeName)
        {
            Send("getSnsInfo", "typeName", typeName);
        }

        /// <summary>The login information of the 360 platform, with the account it signed in.</summary>
        public void Game360Login(JObject info)
        {
            JObject js = new JObject(info);
            js["cmd"] = "Game360Login";
            CallNativeCommand(js.ToString());
        }

        public void DeleteAccount()
        {
            Send("DeleteAccount", "userId", Me.userId);
        }

        public virtual void sdkExit(string sdkName)
        {
            Send("sdkExit", "sdk", sdkName);
        }

        /// <summary>The login types the settings offer, comma separated.</summary>
        public virtual string getLoginTypes()
        {
            return string.Join(",", Global.loginTypeAuto, Global.loginTypeLeft, Global.loginTypeRight);
        }

        public virtual void OpenUserProtocl()
        {
            Send("OpenUserProtocl", "url", Global.protocolUrl);
        }

        public virtual void OpenUserPirvacy()
        {
            Send("OpenUserPirvacy", "url", Global.privacyUrl);
        }

        /// <summary>Registers the device's push token for this player.</summary>
        public void submitPushToken()
        {
            Send("submitPushToken", "userId", Me.userId);
        }

        // ---- payment ----

        public virtual void payDiamond(string diamondId, string diamondCount, string diamondName, string diamondPrice, string appInfo, string prodOrderId, int typeExt, long userId)
        {
            Send("payDiamond", "diamondId", diamondId, "diamondCount", diamondCount, "diamondName", diamondName, "diamondPrice", diamondPrice,
                "appInfo", appInfo, "prodOrderId", prodOrderId, "typeExt", typeExt, "userId", userId);
        }

        public virtual void buyCoinDirect(string prodId, string prodName, string prodCount, string prodPrice, string appInfo, string prodOrderId, int typeExt, long userId)
        {
            Send("buyCoinDirect", "prodId", prodId, "prodName", prodName, "prodCount", prodCount, "prodPrice", prodPrice,
                "appInfo", appInfo, "prodOrderId", prodOrderId, "typeExt", typeExt, "userId", userId);
        }

        public virtual void openPayWeb(string expandInfo)
        {
            Send("openPayWeb", "expandInfo", expandInfo);
        }

        // ---- real name and phone binding ----

        /// <summary>The native side answers check_useridentify_success with the real-name state.</summary>
        public void CheckUserIdentify(string token, bool periodic, int interval)
        {
            Send("CheckUserIdentify", "token", token, "periodic", periodic, "interval", interval);
        }

        /// <summary>Answered by do_useridentify_success once the identity is accepted.</summary>
        public void DoUserIdentify(string name, string idCardNo)
        {
            Send("DoUserIdentify", "name", name, "idCardNo", idCardNo);
        }

        /// <summary>Has a verification code sent to mobile; callback gets the native side's result code.</summary>
        public void getV5LoginVerifyCode(string mobile, Action<int> callback)
        {
            Action<object[]> reply = null;
            reply = args =>
            {
                EventCenter.Ignore("get_v5_login_verify_code_ret", reply);
                callback((int)((JObject)args[0])["code"]);
            };
            EventCenter.Listen("get_v5_login_verify_code_ret", reply);
            Send("getV5LoginVerifyCode", "mobile", mobile);
        }

        /// <summary>Binds the phone to the player; answered by bind_sns_id_succ.</summary>
        public void binbSnid(string mobile, string verifyCode, string userId)
        {
            Send("binbSnid", "mobile", mobile, "verifyCode", verifyCode, "userId", userId);
        }

        public virtual void showSDKAuthView(string sdk)
        {
            Send("showSDKAuthView", "sdk", sdk);
        }

        // ---- network ----

        /// <summary>
        /// Asks the server whether it can be reached: the callback gets 0 when it can, -1 on a
        /// network error and -2 when the server answers with an error (maintenance).
        /// </summary>
        public void checkNetwork(Action<int> callback)
        {
            SDK.GetConn((code, response) => callback(code));
        }

        // ---- sharing, support chat, tracking ----

        public virtual bool isWXAppInstalled()
        {
            return false;
        }

        public virtual void shareUrl(string title, string content, string url)
        {
            Send("share", "title", title, "content", content, "url", url, "shareType", "url");
        }

        public virtual void sharePic(string title, string content, string pic)
        {
            Send("share", "title", title, "content", content, "pic", pic, "shareType", "pic");
        }

        /// <summary>Opens the support chat; showConversationFlag "1" opens the conversation directly.</summary>
        public void ShowElva(string showConversationFlag, int vipLevel)
        {
            Dictionary<string, object> config = new Dictionary<string, object>();
            config.Add("vipLevel", vipLevel);
            AIhelpService.Instance.ShowElva(Me.userId.ToString(), Me.userId.ToString(), "", showConversationFlag, config);
        }

        public virtual void SetRangerAppLog(int enable)
        {
            Send("SetRangerAppLog", "enable", enable);
        }

        // ---- device ----

        public virtual string GetClientId()
        {
            return Global.clientId;
        }

        public virtual string GetServerUrl()
        {
            return Global.srvUrl;
        }

        public virtual string GetOriginalDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>The advertising and ad-tracking ids exist on Android only; elsewhere they are empty.</summary>
        public virtual string GetOaid()
        {
            return "";
        }

        public virtual string GetAdTraceNamespace()
        {
            return "";
        }

        public virtual string GetAdTraceAid()
        {
            return "";
        }

        /// <summary>A file packaged with the app (StreamingAssets), or null when there is none.</summary>
        public virtual byte[] readAssetFile(string path)
        {
            string file = System.IO.Path.Combine(Application.streamingAssetsPath, path);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        public virtual Vector2 GetDisplayMetrics()
        {
            return new Vector2(Screen.width, Screen.height);
        }

        public virtual string ReadClipboard()
        {
            return GUIUtility.systemCopyBuffer;
        }

        public virtual void WriteClipboard(string text)
        {
            GUIUtility.systemCopyBuffer = text;
        }
    }
}
