using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The arena hall of fame window: SetData lists the champions of the past days, each with
    /// its day, name and score; the close button closes it.
    /// </summary>
    public class ArenaKing : WindowBase
    {
        public Transform list;

        public void SetData(MsgArenaFamous msg)
        {
            for (int i = list.childCount - 1; i >= 0; i--)
            {
                Destroy(list.GetChild(i).gameObject);
            }
            if (msg.famous == null)
            {
                return;
            }
            foreach (MsgArenaFamous.Champion champion in msg.famous)
            {
                Transform item = Asset.LoadPrefab(list, "ui_arena_lobby", "arena_king_item").transform;
                item.Find("date").GetComponent<Text>().text = champion.date;
                item.Find("name").GetComponent<Text>().text = Utils.CheckUserNameLengthLimit(champion.name, 12);
                item.Find("score").GetComponent<Text>().text = champion.score.ToString();
            }
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }
    }
}
