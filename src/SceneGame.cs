/*
 * Sets up the in-game scene. Awake shows the loading background, and Start binds the UI roots
 * found by tag and name, enters a tournament or a room, requests player data and applies the saved
 * quality and frame-rate settings. The table_info event then builds the room: background effect,
 * seat orientation, player and dock UI and the feature views. After that the loading screen is
 * removed and the three-day gift may pop up. A set_graphic_quality event reapplies both settings,
 * a logout event tears down game state and returns to login, and OnDestroy releases the feature
 * singletons.
 */
using UnityEngine;

namespace Fish
{
    public class SceneGame : MonoBehaviour
    {
        public static string SCENE_GAME = "game";
        public Loading loading;

        void Awake()
        {
            loading.LoadBg("lobby", "game");
            loading.FinishLoading();
            // Awake runs before Start, so tips is already set when Start writes Loading.tips into
            // it.
            tips = loading.tips2;
        }

        TMPro.TextMeshProUGUI tips;
        Transform root3D, rootUI;
        GameObject view;
        void Start()
        {
            Global.currentScene = SCENE_GAME;
            BI.Inst.ReportBi(120004);
            tips.text = Loading.tips;
            NetSender.BagInfo();
            UI.canvas = transform;
            // These lookups need objects tagged View, Popup, EffectUpperRoot and EffectRoot, and
            // objects named Root3D and RootUI, in the scene. If one is missing, the lookup returns
            // null and reading .transform throws.
            UI.view = GameObject.FindGameObjectWithTag("View").transform;
            UI.popup = GameObject.FindGameObjectWithTag("Popup").transform;
            UI.EffectUpperRoot = GameObject.FindGameObjectWithTag("EffectUpperRoot").transform;
            UI.Effect = GameObject.FindGameObjectWithTag("EffectRoot").transform;
            root3D = GameObject.Find("Root3D").transform;
            rootUI = GameObject.Find("RootUI").transform;
            view = GameObject.FindGameObjectWithTag("View");
            // Room ids from 28010 up go through the tournament entry, and lower ids request a
            // quick start into that room.
            if (Logic.enterRoomId >= 28010)  // 进入锦标赛
            {
                Arena.inArena = true;
                ArenaMain.MatchEnter();
            }
            else
            {
                Arena.inArena = false;
                NetSender.QuickStart(Logic.enterRoomId);  // 进入rooid对应房间  quick_start
            }
            // Cleared once used, so a later entry does not pick up this id.
            Logic.enterRoomId = 0;
            HandlerPlayerProperty.inst.SyncUserData(); // 获取角色信息
                                                       // 设置画质
            SetGraphicQuality();
            // 设置帧率
            SetFPSLevel();

            // 创建游戏中的界面(奖金赛)
            view.AddComponent<GameTaskManagerView>();
        }

        private void OnEnable()
        {
            EventCenter.Listen("table_info", OnEventTableInfo);  // 播放特效(动态创建界面)
            EventCenter.Listen("set_graphic_quality", SetGraphicQuality);
            // Both handlers listen on the same event, so one set_graphic_quality broadcast
            // reapplies quality and frame rate together. OnDisable removes the same pairs.
            EventCenter.Listen("set_graphic_quality", SetFPSLevel);
            EventCenter.Listen("login_out_ret", OnSDKLogout);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("table_info", OnEventTableInfo);
            EventCenter.Ignore("set_graphic_quality", SetGraphicQuality);
            EventCenter.Ignore("set_graphic_quality", SetFPSLevel);
            EventCenter.Ignore("login_out_ret", OnSDKLogout);
        }

        private void OnDestroy()
        {
            Debug.Log("SceneGame OnDestroy");
            NewbieReward.inst.ResetNewbieData();//释放引用特效预制体产生的多余引用
            RoomMatch.inst.ReleaseRoomMatch();
            //夺宝场数据
            GoldenPig.inst.GoldenPigRelease();

            NianMonster.inst.Destroy();
        }

        private void OnSDKLogout(params object[] a)
        {
            // 清空下发消息
            Game.Release();
            // 关闭网络监听
            NetMonitor.Inst.Close();
            // 强制退出登录
            Me.ForceLogout();
            SceneLoading.LoadScene("login");
        }

        private void OnEventTableInfo(params object[] arr)  // 播放特效(动态创建界面)
        {
            // Bands are tested from the highest threshold down, so each room id gets the highest
            // band it reaches. For example, 280035000 loads scene_bg_3, and any id under 280020000
            // loads scene_bg_1.
            if (Game.roomId >= 280050000)
            {
                Asset.LoadPrefab(root3D, "effect", "scene_bg_4");
            }
            else if (Game.roomId >= 280030000)
            {
                Asset.LoadPrefab(root3D, "effect", "scene_bg_3");
            }
            else if (Game.roomId >= 280020000)
            {
                Asset.LoadPrefab(root3D, "effect", "scene_bg_2");
            }
            else
            {
                Asset.LoadPrefab(root3D, "effect", "scene_bg_1");
            }
            if (Game.seatId > 2)
            {
                // Seats above 2 turn the whole game view 180 degrees around the z axis.
                GameView.inst.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
            }
            // Moving the player UI to the first sibling draws it beneath the other children of
            // rootUI, including the dock loaded next.
            Asset.LoadPrefab(rootUI, "ui_player", "player").transform.SetAsFirstSibling();
            Asset.LoadPrefab(rootUI, "ui_dock", "dock_game");

            //创建用于转换锦标赛阶段的脚本（用于显示tips）
            view.AddComponent<ArenaView>();
            //创建用于显示生日礼包倒计时，领取的脚本
            view.AddComponent<BenefitView>();
            //创建用于显示20倍火炮倒计时的脚本
            view.AddComponent<RoomMatchView>();
            //创建小游戏的脚本
            view.AddComponent<MiniGameView>();
            //创建升级界面的脚本
            view.AddComponent<LevelUpView>();
            //创建夺宝场脚本
            view.AddComponent<GoldenPigView>();
            //创建跑条单例脚本
            view.AddComponent<LedView>();
            //创建沙漏脚本
            view.AddComponent<TreasureTaskView>();
            // 创建引导脚本
            view.AddComponent<PlayerGuide>();
            // 创建小提示脚本
            view.AddComponent<WingTip>();
            //添加实名认证脚本
            view.AddComponent<CertificationView>();
            //添加鱼场锻造按钮管理脚本
            view.AddComponent<GameUIForgeView>();
            //添加新手礼包脚本
            view.AddComponent<NewbieRewardView>();
            //创建金蛇献瑞脚本
            view.AddComponent<BigMonsterView>();
            // 添加成就udpate view
            view.AddComponent<AchievementView>();
            view.AddComponent<BallinkoView>();
            Asset.LoadPrefab(view.transform, "ui_player", "player_tips");
            // Both delays are invoked by method name, so renaming DestroyLoading or DelayShowPopUI
            // also requires changing these strings.
            Invoke("DestroyLoading", 0.05f);

            // 三日礼包奖励
            Invoke("DelayShowPopUI", 0.5f);
        }

        void DelayShowPopUI()
        {
            // The gift popup shows only for a player with zero experience whose three-day gift can
            // be shown and has not been claimed.
            if (Me.exp == 0 && ThreeDayGiftModel.inst.canShow && !ThreeDayGiftModel.inst.isRewardClaimed)
                Popup.Show("ui_lobby", "3day_gift");
        }

        void DestroyLoading()
        {
            // Setting loading to null makes a second call do nothing.
            if (loading != null)
            {
                Destroy(loading.gameObject);
                loading = null;
            }
        }
        //设置画质，分高中低，通过参数
        void SetGraphicQuality(params object[] arr)
        {
            // Level 1 is the default when nothing is saved. Level 0 gives Unity quality index 1,
            // bloom off and shader LOD 150, while levels 1 and 2 give indices 2 and 3 with bloom
            // on and LOD 300. A level outside 0 to 2 changes nothing.
            int level = PlayerPrefs.GetInt("quality_level", 1);
            GameObject obj = GameObject.Find("Camera_EffectBloom");
            switch (level)
            {
                case 0:
                    {
                        if (obj != null)
                        {
                            PostEffect.CameraBloom bloom = obj.GetComponent<PostEffect.CameraBloom>();
                            if (bloom != null)
                                bloom.enabled = false;
                        }

                        // The true argument applies the costly quality changes at once instead of
                        // deferring them.
                        QualitySettings.SetQualityLevel(1, true);
                        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                        Shader.globalMaximumLOD = 150;

                        break;
                    }
                case 1:
                    {
                        if (obj != null)
                        {
                            PostEffect.CameraBloom bloom = obj.GetComponent<PostEffect.CameraBloom>();
                            if (bloom != null)
                                bloom.enabled = true;
                        }

                        QualitySettings.SetQualityLevel(2, true);
                        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);

                        Shader.globalMaximumLOD = 300;
                        break;
                    }
                case 2:
                    {
                        if (obj != null)
                        {
                            PostEffect.CameraBloom bloom = obj.GetComponent<PostEffect.CameraBloom>();
                            if (bloom != null)
                                bloom.enabled = true;
                        }

                        QualitySettings.SetQualityLevel(3, true);
                        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);

                        Shader.globalMaximumLOD = 300;
                        break;
                    }
            }
        }
        //设置帧率 30 40 60
        void SetFPSLevel(params object[] arr)
        {
            // The default level 1 gives 40 frames per second. A stored value outside 0 to 2 leaves
            // the current target unchanged.
            int level = PlayerPrefs.GetInt("fps_level", 1);
            switch (level)
            {
                case 0:
                    Application.targetFrameRate = 30;
                    break;
                case 1:
                    Application.targetFrameRate = 40;
                    break;
                case 2:
                    Application.targetFrameRate = 60;
                    break;
            }
        }
    }
}
