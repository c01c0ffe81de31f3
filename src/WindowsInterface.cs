/*
 * Routes the game's SDK requests to native calls and SDK replies back into the game. The
 * constructor fills deviceInfo, registers CallBackFun, then initialises the SDK. Each reply goes
 * first to WinSdkHelper, which updates WindowSdkInfo, and then out as an EventCenter event named
 * by its cmd, so listeners see the stored account data. A login reply then requests a token, and
 * the token reply completes the game login.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

namespace Fish
{
    /// <summary>
    /// Windows SDK bridge over the native JallaZo library; replies come back asynchronously as JSON
    /// strings through CallBackFun.
    /// </summary>
    public class WindowsInterface : SDKInterface
    {
        public WindowsInterface()
        {
            deviceInfo = new DeviceInfo();
            deviceInfo.idfa = "";
            deviceInfo.uuid = SystemInfo.deviceUniqueIdentifier;
            deviceInfo.phoneType = "4";
            deviceInfo.mac = SystemInfo.deviceUniqueIdentifier;

            // The callback must be registered before InitSDK, so that no reply from initialisation
            // is missed; the field keeps the delegate that native code holds from being collected.
            callBack = CallBackFun;
            SetCallBack(callBack);

            InitSDK();
        }

        public override void showSdkLoginUI()
        {
            int screenW = Screen.width;
            int screenH = Screen.height;
            int loginW = 532;
            int loginH = 420;
            // Centres a 532x420 login window using integer division: on 1920x1080 this gives left
            // 694 and top 330. Right and bottom are passed as 0.
            var left = (screenW - loginW) / 2;
            var top = (screenH - loginH) / 2;
            showLogon(left, top, 0, 0);
        }

        public override void CallNativeCommand(string data)
        {
            callSDKFunction(data);
        }

        public delegate void CallBack(string s);

        /// <summary>
        /// Only one delegate is held, so constructing another WindowsInterface replaces the
        /// registered callback.
        /// </summary>
        private static CallBack callBack;

        [AOT.MonoPInvokeCallback(typeof(CallBack))]
        public void CallBackFun(string msg)
        {
            Debug.Log("debug  CallBackFun :" + msg);

            // Any exception from parsing or handling is logged here, so it is not thrown back into
            // the native caller.
            try
            {
                JObject msgObj = JObject.Parse(msg);
                string cmd = msgObj.GetValue("cmd").Value<string>();
                WinSdkHelper.instance.parseCmd(msgObj);
                EventCenter.Trigger(cmd, msgObj);

                // This runs even when oprVal is false, since it looks only at cmd.
                nextFunctionWhenGetSdkCmd(cmd);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private void nextFunctionWhenGetSdkCmd(string cmd)
        {
            Debug.Log("nextFunctionWhenGetSdkCmd come in cmd = " + cmd);

            if (cmd == "sdkLogin")
            {
                GettokenAsync();
            }
        }

        public override void openPayWeb(string expandInfo)
        {
            WindowSdkInfo p = WindowSdkInfo.instance;
            Debug.Log("openPayWeb come in authYId " + p.authYId + " userId = " + p.userId);
            // The server id is always "1"; authYId and userId come from the last login reply and
            // are null before one arrives.
            GamePayEx("1", p.authYId, p.userId, expandInfo);
        }

        public override void UnInitSdk()
        {
            unInitSDK();
        }

        public override void OpenUserProtocl()
        {
            openProtocol();
        }

        public override void OpenUserPirvacy()
        {
            openPrivacy();
        }

        /// <summary>
        /// Bindings to the native library: each EntryPoint equals its C# name, and string arguments
        /// use the default ANSI marshalling.
        /// </summary>
        [DllImport("JallaZo", EntryPoint = "GetDistance")]
        public static extern float GetDistance(float x1, float y1, float x2, float y2);

        [DllImport("JallaZo", EntryPoint = "InitSDK")]
        public static extern void InitSDK();

        [DllImport("JallaZo", EntryPoint = "unInitSDK")]
        public static extern void unInitSDK();

        [DllImport("JallaZo", EntryPoint = "showLogon")]
        public static extern void showLogon(float left, float top, float right, float bottom);

        [DllImport("JallaZo", EntryPoint = "GettokenAsync")]
        public static extern void GettokenAsync();

        [DllImport("JallaZo", EntryPoint = "GamePayEx")]
        public static extern void GamePayEx(string serverId, string authYId, string userId, string expandInfo);

        [DllImport("JallaZo", EntryPoint = "callSDKFunction")]
        public static extern void callSDKFunction(string msg);

        [DllImport("JallaZo", EntryPoint = "SetCallBack")]
        public static extern void SetCallBack(CallBack cb);

        [DllImport("JallaZo", EntryPoint = "openProtocol")]
        public static extern void openProtocol();

        [DllImport("JallaZo", EntryPoint = "openPrivacy")]
        public static extern void openPrivacy();

    }
}
