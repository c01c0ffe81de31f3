using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The ballinko (pinball) view of a game room (SceneGame adds it to the view root once the
    /// table is known) and of the lobby, where the pop-ups go on once it is closed. Balls to play (evt_ballinko_show) open its panel (ui_game_ui/ballinko) with
    /// the balls and chips left and each bucket's chips; the launch button asks for a drop while
    /// none runs. A drop (evt_ballinko_start) runs the ball from its bucket down its track, row by
    /// row, to the bucket it ends in, which lights; then its reward shows and flies to the seat.
    /// </summary>
    public class BallinkoView : MonoBehaviour
    {
        /// <summary>The distance between two columns, and between two rows, of the board.</summary>
        private const float STEP = 60f;

        private GameObject panel;
        private bool running;
        private int chipShown;

        private void OnEnable()
        {
            EventCenter.Listen("evt_ballinko_show", OnEvtShow);
            EventCenter.Listen("evt_ballinko_start", OnEvtStart);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("evt_ballinko_show", OnEvtShow);
            EventCenter.Ignore("evt_ballinko_start", OnEvtStart);
        }

        private Transform Part(string name)
        {
            return panel.transform.Find(name);
        }

        private void OnEvtShow(params object[] arr)
        {
            if (panel == null)
            {
                panel = Asset.LoadPrefab(transform, "ui_game_ui", "ballinko");
                Part("btn_launch").GetComponent<Button>().onClick.AddListener(OnBtnLaunch);
                Part("btn_close").GetComponent<Button>().onClick.AddListener(OnBtnClose);
            }
            List<int> buckets = Ballinko.inst.buckets ?? new List<int>();
            for (int i = 0; i < buckets.Count; i++)
            {
                Part("buckets/bucket" + i).GetComponent<Text>().text = buckets[i].ToString();
                Part("buckets/bucket" + i + "/light").gameObject.SetActive(false);
            }
            ShowCounts();
        }

        private void OnBtnClose()
        {
            Destroy(panel);
            if (Global.currentScene == SceneLobby.SCENE_LOBBY)
            {
                LobbyPopNotice.inst.ShowNotice();
            }
        }

        private void ShowCounts()
        {
            chipShown = Ballinko.inst.chipNum;
            Part("balls").GetComponent<Text>().text = Ballinko.inst.ballNum.ToString();
            Part("chips").GetComponent<Text>().text = chipShown.ToString();
            Part("btn_launch").gameObject.SetActive(Ballinko.inst.ballNum > 0);
        }

        private void OnBtnLaunch()
        {
            if (!running)
            {
                running = true;
                NetSender.SendFishMsg("game", "get_pinball_path");
            }
        }

        private static Vector3 Place(int column, int row, int columns)
        {
            return new Vector3((column - (columns - 1) / 2f) * STEP, -row * STEP, 0);
        }

        private void OnEvtStart(params object[] arr)
        {
            if (panel == null)
            {
                OnEvtShow();
            }
            running = true;
            int columns = Ballinko.inst.buckets != null ? Ballinko.inst.buckets.Count : 0;
            List<int> track = Ballinko.inst.track.columns;
            int reward = Ballinko.inst.chipNum - chipShown;
            Transform ball = Part("ball");
            ball.gameObject.SetActive(true);
            ball.localPosition = Place(Ballinko.inst.beginBucket, 0, columns);
            Part("reward").gameObject.SetActive(false);
            for (int i = 0; i < columns; i++)
            {
                Part("buckets/bucket" + i + "/light").gameObject.SetActive(false);
            }
            List<GAction> run = new List<GAction>();
            for (int row = 0; row < track.Count; row++)
            {
                run.Add(GAction.MoveTo(0.3f, Place(track[row], row + 1, columns)));
            }
            run.Add(GAction.MoveTo(0.3f, Place(Ballinko.inst.endBucket, track.Count + 1, columns)));
            run.Add(GAction.CallFunc(() => Landed(reward)));
            ball.gameObject.RunAction(GAction.Sequence(run.ToArray()));
        }

        private void Landed(int reward)
        {
            running = false;
            Part("ball").gameObject.SetActive(false);
            Part("buckets/bucket" + Ballinko.inst.endBucket + "/light").gameObject.SetActive(true);
            Transform shown = Part("reward");
            shown.gameObject.SetActive(true);
            shown.GetComponent<Text>().text = "+" + Utils.GetGainNumberString(reward);
            ShowCounts();
            if (Game.playing)
            {
                GameEffect.inst.GoldPie(Game.seatId, Vector2.zero, reward, true, false);
            }
        }
    }
}
