/*
 * Sets up the lobby scene and decides whether to stay in it. Start loads shared config once per
 * run, binds the UI roots, loads the lobby prefabs and sends the initial requests. After 0.04
 * seconds CheckAutoQuickStart either leaves for the game scene or stays. Staying and the arrival
 * of user_info each set one flag, and whichever comes second starts the login pop-ups.
 */
using System.IO;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json.Linq;

namespace Fish
{
    public class SceneLobby : MonoBehaviour
    {
        public static string SCENE_LOBBY = "lobby";
        /// <summary>
        /// Static, so the first-time automatic start into a game happens at most once per run;
        /// Reset clears configLoaded but not this flag.
        /// </summary>
        private static bool autoPlayed = false;
        private static bool configLoaded = false;
        /// <summary>Whether the lobby stays (no game to load), and whether the player's data has come since it opened.</summary>
        private bool popsDue;
        private bool userInfoCame;

        public static bool autoPlayedState
        {
            get
            {
                return autoPlayed;
            }
        }
        /// <summary>
        /// Lets the next lobby Start run LoadConfig again.
        /// </summary>
        public static void Reset()
        {
            configLoaded = false;
        }
        void Start()
        {

            LoadConfig();
            Global.currentScene = SCENE_LOBBY;
            BI.Inst.ReportBi(120003);

            UI.canvas = this.transform;
            UI.view = GameObject.FindGameObjectWithTag("View").transform;
            UI.popup = GameObject.FindGameObjectWithTag("Popup").transform;


            var root = GameObject.Find("UI").transform;
            Asset.LoadPrefab(root, "ui_lobby", "lobby_mode");
            Asset.LoadPrefab(root, "ui_lobby", "lobby");
            Asset.LoadPrefab(root, "ui_dock", "dock_lobby");

            NetSender.BagInfo();
            NetSender.UpdateLotteryTypes();
            NetSender.RequestStoreConfig();
            HandlerPlayerProperty.inst.SyncUserData();
            NetSender.SendFishMsg("user", "hallNotice");


            Invoke("CheckAutoQuickStart", 0.04f);
        }

        private void OnEnable()
        {
            EventCenter.Listen("login_out_ret", OnSDKLogout);
            EventCenter.Listen("user_info", OnUserInfo);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("login_out_ret", OnSDKLogout);
            EventCenter.Ignore("user_info", OnUserInfo);
        }

        private void OnUserInfo(params object[] a)
        {
            userInfoCame = true;
            StartPopNotice();
        }

        /// <summary>The login pop-ups start once the lobby stays and the player's data (the experience they look at) has come.</summary>
        private void StartPopNotice()
        {
            if (popsDue && userInfoCame)
            {
                popsDue = false;
                LobbyPopNotice.inst.Init();
                LobbyPopNotice.inst.ShowNotice();
            }
        }

        /// <summary>Signed out by the SDK (the settings' delete account): back to login, as from a table.</summary>
        private void OnSDKLogout(params object[] a)
        {
            Game.Release();
            NetMonitor.Inst.Close();
            Me.ForceLogout();
            SceneLoading.LoadScene("login");
        }

        void CheckAutoQuickStart()
        {
            // Priority order: a first-run player with exp 0, then a requested quick start, then a
            // pending room. Each branch loads game with the game group, whose contents
            // SceneLoading picks from enterRoomId and the weapon.
            if (!autoPlayed && Me.exp == 0)
            {
                autoPlayed = true;
                SceneLoading.LoadScene("game", "game");
            }
            else if (RoomList.inst.autoQuickStart)
            {
                // The flag is cleared before loading, so a later return to the lobby does not
                // quick-start again.
                RoomList.inst.autoQuickStart = false;
                SceneLoading.LoadScene("game", "game");
            }
            else if (Logic.enterRoomId > 0)
            {
                SceneLoading.LoadScene("game", "game");
            }else{
                // Only when staying in the lobby is the loading overlay removed, and the login
                // pop-ups start.
                Destroy(GameObject.Find("Canvas/loading"));
                popsDue = true;
                StartPopNotice();
            }
        }

        void LoadConfig()
        {
            // The flag is set before the inits run, so a repeated Start skips them even if one of
            // them throws; the LuaUtils component is added only after its bundle is initialized.
            if (!configLoaded)
            {
                configLoaded = true;
                Position.Init();
                Config.Init();
                FishType.Init();
                Path.Init();
                Track.Init();
                LuaUtils.InitBundle();
                Global.inst.gameObject.AddComponent<LuaUtils>();
            }
        }
    }
}
