using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The window of yesterday's arena results: SetData shows the player's rank and score and
    /// lists the ranking (rank, name, score); the close button closes it.
    /// </summary>
    public class ArenaYest : WindowBase
    {
        public Text myRank;
        public Text myScore;
        public Transform list;

        public void SetData(MsgArenaYstd msg)
        {
            myRank.text = msg.rank > 0 ? msg.rank.ToString() : "未上榜";
            myScore.text = msg.score.ToString();
            for (int i = list.childCount - 1; i >= 0; i--)
            {
                Destroy(list.GetChild(i).gameObject);
            }
            if (msg.ranks == null)
            {
                return;
            }
            foreach (MsgArenaYstd.RankItem entry in msg.ranks)
            {
                Transform item = Asset.LoadPrefab(list, "ui_arena_lobby", "arena_yesterday_item").transform;
                item.Find("rank").GetComponent<Text>().text = entry.rank.ToString();
                item.Find("name").GetComponent<Text>().text = Utils.CheckUserNameLengthLimit(entry.name, 12);
                item.Find("score").GetComponent<Text>().text = entry.score.ToString();
            }
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }
    }
}
