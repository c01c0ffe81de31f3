/*
 * Sets up the login scene: registers it as the current scene, points the UI roots at this canvas
 * and its Popup-tagged object, loads the login prefab under UIRoot, plays the lobby music and
 * reports a BI event.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json.Linq;

namespace Fish
{
    public class SceneLogin : MonoBehaviour
    {
        public static string SCENE_LOGIN = "login";

        void Start()
        {
            Global.currentScene = SCENE_LOGIN;
            UI.canvas = this.transform;
            UI.popup = GameObject.FindGameObjectWithTag("Popup").transform;
            Asset.LoadPrefab(transform.Find("UIRoot"), "ui_base", "login");

            Audio.PlayMusic("bg_lobby", false);
            BI.Inst.ReportBi(120002);

        }
        void OnDestroy(){
            LobbyPopNotice.inst.Release();
        }
    }
}
