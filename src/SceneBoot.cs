/*
 * Runs the boot scene. Start begins a manifest sync, and on each failure a message box callback
 * retries it after a one-second wait. After success it waits briefly and asks the server whether
 * the app store version must be installed. It then either shows the update view or enters the
 * login scene. Any failure of that query, whether a non-zero HTTP code or a non-zero code in the
 * reply, leads to login.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Fish;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// Boot scene: loads the manifest, retries on failure, then checks for an app update and moves to login.
    /// </summary>
    public class SceneBoot : MonoBehaviour
    {
        public static string SCENE_BOOT = "boot";
        private void Start()
        {
            Global.currentScene = SCENE_BOOT;
            UI.canvas = transform;
            // 预加载必要资源
            Asset.Preload("fnt");
            // 重新更新资源
            Res.SyncManifest((bool success)=> OnSyncManifest(success));
            BI.Inst.ReportBi(120001);
        }

        IEnumerator SyncManifest()
        {
            yield return new WaitForSeconds(1f);
            Res.SyncManifest((bool ok) => OnSyncManifest(ok));
        }

        private void OnSyncManifest(bool success)
        {
            if(success)
            {
                // Invoking by name defers GotoUpdate out of the sync callback to a later frame.
                Invoke("GotoUpdate", 0.001f);
            }
            else
            {
                // The retry starts from the message box's callback. The coroutine waits one second
                // and syncs again, coming back here on another failure.
                MessageBox.Inst.Show(()=>StartCoroutine(SyncManifest()), "连接服务器失败，正在重试");
            }
        }

        IEnumerator ReloadLater()
        {
            yield return new WaitForSeconds(0.5f);
            CheckUpdate();
        }
        IEnumerator LoginLater()
        {
            yield return new WaitForSeconds(0.1f);
            GotoLogin();
        }
        private void CheckUpdate()
        {
            SortedDictionary<string, string> parms = new SortedDictionary<string, string>();
            parms.Add("clientId", Global.clientId);
            string urlParams = Utils.GetUrlParams(parms);
            // clientId is the only query parameter, and 20000 is passed to Utils.HttpGet as the
            // timeout.
            Utils.HttpGet(Global.srvUrl + "fish3d/api/hall/u3d_app_store?" + urlParams, 20000, (int code, string response)=> {
                if( code == 0)
                {
                    JObject jo = JObject.Parse(response);
                    if(jo["code"] != null && (int) jo["code"] == 0)
                    {
                        string appStoreUrl = (string) jo["appStoreUrl"];
                        bool isGotoAppStore = (bool) jo["isGotoAppStore"];
                        bool isForce = false;
                        // isForce is optional and defaults to false, while appStoreUrl and
                        // isGotoAppStore are read unconditionally.
                        if (jo["isForce"] != null)
                            isForce = (bool) jo["isForce"];
                        if (isGotoAppStore)
                        {   
                            ShowUpdateView(isForce, appStoreUrl);
                        }
                        else
                        {
                            GotoLogin();
                        }
                    }
                    else
                    {
                        GotoLogin();
                    }
                } 
                else
                {
                    GotoLogin();
                }
            });
        }


        public void ShowUpdateView(bool isForce, string updateUrl)
        {
            // The update UI bundles are fetched first. The view is created in the finish callback
            // whether or not the download succeeded, and progress is ignored.
            Res.SyncAssetBundle((float progress)=> {}, 
                (bool success) =>
                {
                    UpdateView updateView = Asset.LoadPrefab<UpdateView>(transform, "ui_update", "update_main");
                    updateView.isForce = isForce;
                    updateView.updateUrl = updateUrl;
                    updateView.boot = this;
                }, "ui_update", "atlas_update"
            );
        }

        public void GotoUpdate()
        {
            StartCoroutine(ReloadLater());
        }

        public void GotoLogin()
        {
            // 初始化网络消息，该方法只能执行一次
            Handler.inst.Init();
            // 关闭网络监听
            NetMonitor.Inst.Close();
            SceneLoading.LoadScene("login");
        }
    }
}
