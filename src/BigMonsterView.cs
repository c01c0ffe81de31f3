using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The big monster event view of a game room: SceneGame adds it to the view root once the
    /// table is known. Its panel (ui_game_ui/big_monster) shows the monster's coming with the
    /// seconds to it, then while it runs its title with the seconds left and its HP bar, the
    /// warning near its end, and at its end the tips (left or killed) with the ranking and the
    /// player's damage. The title's buttons ask for the event's days (intro) and the past rankings
    /// (history), each shown in its part until closed. At the table's start the monster's state
    /// (big_monster_Info_ready) shows what it is at.
    /// </summary>
    public class BigMonsterView : MonoBehaviour
    {
        private GameObject panel;
        private float startTime;
        private int leftTs;
        private Text countdown;

        private void OnEnable()
        {
            EventCenter.Listen("big_monster_Info_ready", OnEvtInfoReady);
            EventCenter.Listen("big_monster_ready", OnEvtReady);
            EventCenter.Listen("big_monster_start", OnEvtStart);
            EventCenter.Listen("big_monster_hp", OnEvtHp);
            EventCenter.Listen("big_monster_sync_hp", OnEvtSyncHp);
            EventCenter.Listen("big_monster_near_end", OnEvtNearEnd);
            EventCenter.Listen("big_monster_tips", OnEvtTips);
            EventCenter.Listen("big_monster_del_title", OnEvtDelTitle);
            EventCenter.Listen("big_monster_del_hp", OnEvtDelHp);
            EventCenter.Listen("big_monster_intro", OnEvtIntro);
            EventCenter.Listen("big_monster_history", OnEvtHistory);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("big_monster_Info_ready", OnEvtInfoReady);
            EventCenter.Ignore("big_monster_ready", OnEvtReady);
            EventCenter.Ignore("big_monster_start", OnEvtStart);
            EventCenter.Ignore("big_monster_hp", OnEvtHp);
            EventCenter.Ignore("big_monster_sync_hp", OnEvtSyncHp);
            EventCenter.Ignore("big_monster_near_end", OnEvtNearEnd);
            EventCenter.Ignore("big_monster_tips", OnEvtTips);
            EventCenter.Ignore("big_monster_del_title", OnEvtDelTitle);
            EventCenter.Ignore("big_monster_del_hp", OnEvtDelHp);
            EventCenter.Ignore("big_monster_intro", OnEvtIntro);
            EventCenter.Ignore("big_monster_history", OnEvtHistory);
        }

        /// <summary>That part of the panel, made on first use with its buttons bound.</summary>
        private Transform Part(string name)
        {
            if (panel == null)
            {
                panel = Asset.LoadPrefab(transform, "ui_game_ui", "big_monster");
                Bind("title/btn_intro", () => NetSender.SendFishMsg("game", "get_bigNianInfo"));
                Bind("title/btn_history", () => NetSender.SendFishMsg("game", "big_nian_rank_info"));
                Bind("tips/btn_close", () => Show("tips", false));
                Bind("intro/btn_close", () => Show("intro", false));
                Bind("history/btn_close", () => Show("history", false));
            }
            return panel.transform.Find(name);
        }

        private void Bind(string path, UnityEngine.Events.UnityAction action)
        {
            panel.transform.Find(path).GetComponent<Button>().onClick.AddListener(action);
        }

        private Transform Show(string name, bool shown)
        {
            Transform part = Part(name);
            part.gameObject.SetActive(shown);
            return part;
        }

        private void SetText(string path, string text)
        {
            Part(path).GetComponent<Text>().text = text;
        }

        private void Update()
        {
            if (countdown != null && countdown.gameObject.activeInHierarchy)
            {
                int seconds = Mathf.Max(0, leftTs - Mathf.FloorToInt(Time.time - startTime));
                countdown.text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
            }
        }

        /// <summary>Counts the monster's seconds left down in that part.</summary>
        private void CountDown(string part)
        {
            startTime = Time.time;
            leftTs = NianMonster.inst.bigNianLeftTs;
            countdown = Part(part + "/leftTs").GetComponent<Text>();
            Update();
        }

        private void OnEvtInfoReady(params object[] arr)
        {
            if (NianMonster.inst.bigNianStat == 1)
            {
                OnEvtReady();
            }
            else if (NianMonster.inst.bigNianStat == 2)
            {
                OnEvtStart();
                OnEvtHp();
            }
        }

        private void OnEvtReady(params object[] arr)
        {
            Show("ready", true);
            CountDown("ready");
        }

        private void OnEvtStart(params object[] arr)
        {
            Show("ready", false);
            Show("title", true);
            CountDown("title");
        }

        private void OnEvtHp(params object[] arr)
        {
            ShowHp(NianMonster.inst.bigNianHp);
        }

        private void OnEvtSyncHp(params object[] arr)
        {
            ShowHp((long)arr[0]);
        }

        private void ShowHp(long hp)
        {
            Show("hp", true);
            long total = NianMonster.inst.totalHp;
            Part("hp/bar").GetComponent<Slider>().value = total > 0 ? (float)hp / total : 0;
            SetText("hp/value", hp + "/" + total);
        }

        private void OnEvtNearEnd(params object[] arr)
        {
            Show("near_end", true);
        }

        /// <summary>Type 2: the monster left; 3: it was killed. Then the ranking and the player's damage.</summary>
        private void OnEvtTips(params object[] arr)
        {
            Show("ready", false);
            Show("near_end", false);
            Show("tips", true);
            Show("tips/left", (int)arr[0] == 2);
            Show("tips/killed", (int)arr[0] == 3);
            SetText("tips/ranks", Ranks((JToken)arr[1]));
            SetText("tips/mine", arr[2].ToString());
            SetText("tips/openTime", NianMonster.inst.openTime);
        }

        /// <summary>A ranking's lines: "rank. name damage".</summary>
        private static string Ranks(JToken ranks)
        {
            List<string> lines = new List<string>();
            if (ranks is JArray list)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    lines.Add((i + 1) + ". " + list[i].Value<string>("name") + " " + list[i].Value<long>("damage"));
                }
            }
            return string.Join("\n", lines);
        }

        private void OnEvtDelTitle(params object[] arr)
        {
            Show("title", false);
        }

        private void OnEvtDelHp(params object[] arr)
        {
            Show("hp", false);
        }

        private void OnEvtIntro(params object[] arr)
        {
            Show("intro", true);
            SetText("intro/openTime", Handler.GetTime((string)arr[0]) + "-" + Handler.GetTime((string)arr[1]));
            SetText("intro/days", string.Join(" ", NianMonster.inst.openDateList ?? new List<string>()));
        }

        private void OnEvtHistory(params object[] arr)
        {
            Show("history", true);
            List<string> lines = new List<string>();
            foreach (string key in NianMonster.inst.rankKeyList)
            {
                lines.Add(key);
                lines.Add(Ranks(NianMonster.inst.bigMonsterRanks[key]));
            }
            SetText("history/ranks", string.Join("\n", lines));
        }
    }
}
