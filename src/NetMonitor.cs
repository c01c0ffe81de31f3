/*
 * Keeps the client's connection state (default, connecting, connected) on one persistent
 * singleton, driven by socket and login events from EventCenter and NetCenter. Once connected, it
 * sends a heartbeat every five seconds, and Update treats more than ten seconds without a received
 * heartbeat as a lost link. A lost link, failed connect or socket error sets the state back to
 * default and goes through CheckNetwork. CheckNetwork asks the platform SDK about the network,
 * then either shows a maintenance message or calls StartReconnect. StartReconnect tears down the
 * game, returns to the lobby and dials the stored host and port again once the player closes its
 * message box.
 */
using System.Collections;
using UnityEngine;

namespace Fish {
    public class NetMonitor : MonoBehaviour {
        public static int NETWORK_STATE_DEFAULT     = 0;
        public static int NETWORK_STATE_CONNECTING  = 1;
        public static int NETWORK_STATE_CONNECTED   = 2;

        public int networkState = NETWORK_STATE_DEFAULT;

        private static NetMonitor inst = null;
        /// <summary>
        /// AddComponent runs Awake before inst is assigned here, so Awake claims the slot and marks
        /// the object to survive scene loads; the assignment that follows stores the same instance.
        /// </summary>
        public static NetMonitor Inst { 
            get {
                if (inst == null) {
                    var go = new GameObject("NetMonitor");
                    inst = go.AddComponent<NetMonitor>();
                }
                return inst;
            }
        }
        public static string serverHost;
        public static int serverPort;

        #region 心跳包
        private float lastHeartbeatTime;
        private float nextTipsTime;         // 下一次显示【网络不给力 正在玩命重连】的时间
        private Coroutine heartbeat;
        #endregion

        void Awake() {
            // A second instance removes only its own component, leaving its GameObject in place,
            // and the first instance stays registered.
            if (inst != null) {
                Destroy(this);
                Debug.LogWarning("NetworkMonitor singleton error!");
                return;
            }
            inst = this;
            DontDestroyOnLoad(gameObject);
        }

        void OnEnable() {
            EventCenter.Listen("socket_connect_success", OnEvtConnectSuccess);
            EventCenter.Listen("socket_connect_failed", OnEvtConnectFailed);
            EventCenter.Listen("socket_connect_finish", OnSocketConnectFinish);
            EventCenter.Listen("socket_connect_error", OnSocketConnectError);
            EventCenter.Listen("socket_recv_heartbeat", OnSocketRecvHeartbeat);
            EventCenter.Listen("login_finish", OnEvtLoginFinish);
            NetCenter.Listen("logout", OnMessageLogout);
            NetCenter.Listen("socket_closed", OnMessageSocketClosed);
        }

        void OnDisable() {
            EventCenter.Ignore("socket_connect_success", OnEvtConnectSuccess);
            EventCenter.Ignore("socket_connect_failed", OnEvtConnectFailed);
            EventCenter.Ignore("socket_connect_error", OnSocketConnectError);
            EventCenter.Ignore("socket_connect_finish", OnSocketConnectFinish);
            EventCenter.Ignore("socket_recv_heartbeat", OnSocketRecvHeartbeat);
            EventCenter.Ignore("login_finish", OnEvtLoginFinish);
            NetCenter.Ignore("logout", OnMessageLogout);
            NetCenter.Ignore("socket_closed", OnMessageSocketClosed);
        }

        #region Check & Connect & Close
        public bool CheckState()
        {
            // Only the connected state counts, so while a reconnect is pending this returns false,
            // which blocks Logic.EnterRoom.
            return (networkState == NETWORK_STATE_CONNECTED);
        }

        void StartReconnect(string tips)
        {
            // Setting connecting first turns repeated calls into no-ops until the state changes
            // again, so only one reconnect dialog appears. It also pauses Update's heartbeat
            // checks, which run only while connected.
            if (networkState != NETWORK_STATE_CONNECTING)
            {
                networkState = NETWORK_STATE_CONNECTING;

                if (Game.playing || SceneGame.SCENE_GAME.Equals(Global.currentScene))
                {
                    Game.Release();
                }
    			if (!SceneLobby.SCENE_LOBBY.Equals(Global.currentScene))
    			{
                    SceneLoading.LoadScene("lobby", "lobby");
    			}

                // The reconnect starts only when the box is closed: on the next frame if the lobby
                // is current, otherwise after one second.
                MessageBox.Inst.ShowWithDestroy(() => { }, tips,
                    () => {
                        if (SceneLobby.SCENE_LOBBY.Equals(Global.currentScene))
                        {
                            StartCoroutine(Reconnect(0));
                        }
                        else
                        {
                            StartCoroutine(Reconnect(1));
                        }
                });
            }
        }
        #endregion

        #region 事件函数
        void OnMessageLogout(object args) {
            MsgLogout msg = (MsgLogout)args;
            Debug.LogWarningFormat("OnMsgLogout reason={0}", msg.reason);
            Close();
            NetCenter.Clear();
            Me.ForceLogout();   // 清理用户状态

            // Closing the box goes to preload when msg.isReload is set, after resetting Lua state,
            // assets and the lobby; otherwise it goes to login.
            MessageBox.Inst.ShowWithDestroy(() => { }, msg.info,
                () =>
                {
                    if (msg.isReload)
                    {
                        LuaUtils.Reset();
                        Asset.ReleaseAll();
                        SceneLobby.Reset();
                        SceneLoading.LoadScene("preload");
                    }
                    else
                    {
                        SceneLoading.LoadScene("login");
                    }
                }
            );
        }
        void OnMessageSocketClosed(object args) {
            Debug.LogWarning("OnMessageSocketClosed");
            if (networkState != NETWORK_STATE_DEFAULT) {
                networkState = NETWORK_STATE_DEFAULT;
                CheckNetwork("网络连接已断开，正在重试");
            }
        }

        void CheckNetwork(string tips) {
            Debug.LogWarning("xoxoxo CheckNetwork networkState=" + networkState);
            Framework4Unity.Instance.sdkInterface.checkNetwork((status) => {
                // A status of -2 shows the maintenance message, and closing it disconnects and
                // returns to login instead of reconnecting. Every other status goes to
                // StartReconnect.
                if (status == -2) {
                    MessageBox.Inst.ShowWithDestroy(
                        () => { },
                        "服务器正在更新维护，请稍后再试", 
                        () => {
                            Close();
                            SceneLoading.LoadScene("login", "lobby");
                        });
                    return;
                }
                StartReconnect(tips);
            });
        }

        void Update() {
            if (networkState == NETWORK_STATE_CONNECTED) {
                float curTime = Time.time;
                // With the last heartbeat at 100, a frame at 108 shows the tip and sets
                // nextTipsTime to 113. The first frame past 110 closes the link and runs
                // CheckNetwork.
                float interval = curTime - lastHeartbeatTime;
                if (interval > 10) {
                    Inst.Close();
                    networkState = NETWORK_STATE_DEFAULT;
                    CheckNetwork("网络连接已断开,正在玩命重连");
                }
                else if (interval > 7f && curTime > nextTipsTime)
                {
                    nextTipsTime = curTime + 5f;
                    MessageTip.Inst.Show("网络不给力，正在玩命重连", 2f);
                }

                // 周期检测玩家是否已实名
                if ((int)curTime >= Global.nextCheckTime)
                {
                    if (!Global.verified || Me.authenAge < 18)
                    {
                        Framework4Unity.Instance.sdkInterface.CheckUserIdentify(Global.token, true, Global.checkInterval);
                        Global.nextCheckTime = (int)curTime + Global.checkInterval;
                    }
                }
            }
        }

        void OnSocketConnectFinish(params object[] arr) {
            Debug.LogWarning("NetMonitor OnSocketConnectFinish networkState=2");
            networkState = NETWORK_STATE_CONNECTED;
            // Resetting lastHeartbeatTime on connect keeps Update from timing out at once against
            // the previous link's timestamp.
            lastHeartbeatTime = Time.time;
        }

        void OnEvtConnectSuccess(params object[] arr) {
            Debug.LogWarning("NetMonitor OnEvtConnectSuccess networkState=2");
            networkState = NETWORK_STATE_CONNECTED;
            lastHeartbeatTime = Time.time;
            BI.Inst.ReportBi((int)BI_TYPE.BI_CONNECT_SERVER);
            // The null check keeps a second connect event from starting a parallel heartbeat loop.
            // Close clears the field, so the next connection starts a fresh loop.
            if (heartbeat == null)
            {
                heartbeat = StartCoroutine(SendHeartBeat());
            }
        }

        void OnEvtConnectFailed(params object[] arr) {
            Debug.LogWarning("NetMonitor OnEvtConnectFailed networkState=0");
            if (networkState != NETWORK_STATE_DEFAULT) {
                networkState = NETWORK_STATE_DEFAULT;
                CheckNetwork("网络连接失败，正在重试");
            }
        }

        void OnSocketConnectError(params object[] parms)
        {
            Debug.LogWarning("OnSocketConnectError");
            if (networkState != NETWORK_STATE_DEFAULT) {
                networkState = NETWORK_STATE_DEFAULT;
                CheckNetwork("网络连接已断开，正在重试");
            }
        }

        // socket_not_connected事件
        void OnSocketNotConnected(params object[] parms) {
        }

        void OnSocketRecvHeartbeat(params object[] parms) {
            lastHeartbeatTime = Time.time;
        }

        public void Connect(string host, int port) {
            // Host and port are kept in statics because Reconnect dials them again without
            // arguments of its own.
            serverHost = host;
            serverPort = port;
            Debug.LogWarning("NetMonitor Connect to " + serverHost + ":" + serverPort);
            Debug.LogWarning("NetMonitor Connect networkState=1");
            networkState = NETWORK_STATE_CONNECTING;
            NetCenter.Connect(serverHost, serverPort);
        }

        // 登录完成
        void OnEvtLoginFinish(params object[] arr) {
            Debug.Log("NetMonitor OnEvtLoginFinish");
            // 直接进入大厅时loading界面会保持活跃到最后，这会导致loading显示直接登录大厅loading一直转圈
            if (SceneLoading.SCENE_LOADING.Equals(Global.currentScene) || SceneGame.SCENE_GAME.Equals(Global.currentScene))
            {
                Game.Release();
                if (Me.exp == 0)
                {
                    SceneLoading.LoadScene("lobby", null);
                }
                else
                {
                    SceneLoading.LoadScene("lobby", "lobby");
                }
            }
        }

        // 完全断开连接
		public void Close() {
            // The state is set before the socket closes, so closed, failed or error events handled
            // afterwards find it at default and do not start a reconnect.
            networkState = NETWORK_STATE_DEFAULT;
            NetCenter.Close();
            if (heartbeat != null)
            {
                StopCoroutine(heartbeat);
                heartbeat = null;
            }
		}

        // 重连连接 seconds为建立连接前等待的秒数
        IEnumerator Reconnect(int seconds) {
            Debug.LogWarning("reconnect after " + seconds + " seconds");
            // Zero waits a single frame instead of connecting inside the box's close callback.
            if (seconds > 0) {
                yield return new WaitForSeconds(seconds);
            }
            else
            {
                yield return null;
            }
            NetCenter.Connect(serverHost, serverPort);
        }

        // 发送心跳包
        IEnumerator SendHeartBeat() {
            while (true)
            {
                // The five-second period sits below Update's seven- and ten-second limits on the
                // time since the last received heartbeat.
                yield return new WaitForSeconds(5);
                NetSender.SendFishMsg("heart_beat", null);
            }
        }
        #endregion

    }
}
