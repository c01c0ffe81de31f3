/*
 * Switches scenes through an intermediate loading scene. The static LoadScene records the target
 * scene and the asset groups to sync in static fields, then opens the loading scene. That scene's
 * component reads those fields in Start, shows the background, and shortly afterwards Preload
 * syncs the groups and finally loads the target. The static fields carry the request across the
 * scene change, and currSceneName changes only once the target load is issued.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace Fish
{
    ///<summary> 游戏切换场景加载界面</summary>
    public class SceneLoading : MonoBehaviour
    {
        public static string SCENE_LOADING = "loading";

        private static string currSceneName = "boot";
        private static string nextSceneName = "";

        // 同步加载组件分组,包含组件ab包
        private static string[] syncGroupName = null;

        public Loading loading;

        /// <summary>
        /// A null group means no sync, and lobby adds every game group only for players with
        /// experience. game picks groups by the room being entered or, when no room is set, by
        /// comparing the weapon with each room's minimum. For example, enterRoomId 28003 fails &gt;
        /// 28003 but passes &gt; 28002, giving game, game2 and game3; lobby with Me.exp 0 falls
        /// through to the last branch and gives just lobby.
        /// </summary>
        public static void LoadScene(string sceneName, string groupName = null)
        {
            nextSceneName = sceneName;
            if(groupName == null){
                syncGroupName = null;
            }
            else if(groupName.Equals("lobby") && Me.exp > 0){
                syncGroupName = new string[] { "lobby", "game", "game2", "game3", "game4" };
            }
            else if(groupName.Equals("game")){
                if(Logic.enterRoomId > 28003){
                    syncGroupName = new string[] { "game", "game2", "game3", "game4" };
                }else if(Logic.enterRoomId > 28002){
                    syncGroupName = new string[] { "game", "game2", "game3" };
                }else if(Logic.enterRoomId > 28001){
                    syncGroupName = new string[] { "game", "game2" };
                }else if(Logic.enterRoomId > 0){
                    syncGroupName = new string[] { "game" };
                }
                else if(Me.weaponId >= RoomList.inst.GetRoomInfo(28005).minWeapon){
                    syncGroupName = new string[] { "game", "game2", "game3", "game4" };
                }else if(Me.weaponId >= RoomList.inst.GetRoomInfo(28003).minWeapon){
                    syncGroupName = new string[] { "game", "game2", "game3" };
                }else if(Me.weaponId >= RoomList.inst.GetRoomInfo(28002).minWeapon){
                    syncGroupName = new string[] { "game", "game2" };
                }else{
                    syncGroupName = new string[] { "game" };
                }
            }else{
                syncGroupName = new string[] { groupName };
            }

			SceneManager.LoadScene("loading");
		}

        void Start()
        {

            Global.currentScene = SCENE_LOADING;
            UI.canvas = this.transform;


            loading.LoadBg(currSceneName, nextSceneName);
            // Preload is deferred by 0.05 seconds instead of running inside Start.
            Invoke("Preload", 0.05f);
        }
		
		// 加载新场景要用到的资源
        void Preload()
        {
			if(syncGroupName==null || syncGroupName.Length==0){
				// With nothing to sync, Invoke by name reaches the parameterless instance
				// LoadScene, and the target loads almost at once.
				Invoke("LoadScene", 0.001f);
				return;
			}

			if(syncGroupName!=null && syncGroupName.Length>0){
				switch(syncGroupName[0]){
					case "lobby":
						BI.Inst.ReportBi(120051);
						break;
					case "activity":
						BI.Inst.ReportBi(120053);
						break;
					case "game":
						BI.Inst.ReportBi(120055);
						break;
				}			
			}

            if (nextSceneName == "lobby")
            {
                // Entering the lobby first refreshes the manifest; the sync starts in the callback
                // whatever its success flag.
                Res.SyncManifest((bool success)=>{
                    loading.Sync(LoadScene, syncGroupName);
                });
            }
            else
            {
                loading.Sync(LoadScene, syncGroupName);
            }
        }

        private void LoadScene()
		{
			if(syncGroupName!=null && syncGroupName.Length>0){
				switch(syncGroupName[0]){
					case "lobby":
						BI.Inst.ReportBi(120052);
						break;
					case "activity":
						BI.Inst.ReportBi(120054);
						break;
					case "game":
						BI.Inst.ReportBi(120056);
						break;
				}			
			}
		
            if (nextSceneName != null)
            {
                SceneManager.LoadScene(nextSceneName);
                // Unused assets are unloaded after the load is issued. currSceneName is updated so
                // that the next loading screen shows this scene as the origin.
                Resources.UnloadUnusedAssets();
                currSceneName = nextSceneName;
            }
        }
    }
}
