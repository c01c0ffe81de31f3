using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The arena reward window: SetData lists the player's rewards of Arena.matchRewardInfo by
    /// day (day, rank, the reward item and count), each with a claim button while it is
    /// unclaimed. A claim goes to the server (match reward); Handler shows what it brings and
    /// asks for the list again, which refreshes this window (recv_arena_reward_info). Closing
    /// drops the stored list, so the next list opens the window again.
    /// </summary>
    public class ArenaReward : WindowBase
    {
        public Transform list;

        public void SetData()
        {
            for (int i = list.childCount - 1; i >= 0; i--)
            {
                Destroy(list.GetChild(i).gameObject);
            }
            MsgArenaRewardList info = Arena.inst.matchRewardInfo;
            if (info == null || info.rewards == null)
            {
                return;
            }
            foreach (MsgArenaRewardList.Reward reward in info.rewards)
            {
                Transform item = Asset.LoadPrefab(list, "ui_arena_lobby", "arena_reward_item").transform;
                item.Find("date").GetComponent<Text>().text = reward.date;
                item.Find("rank").GetComponent<Text>().text = reward.rank.ToString();
                item.Find("icon").GetComponent<Image>().sprite = Asset.LoadSprite("atlas_icon", Config.GetItemIcon(reward.itemId));
                item.Find("count").GetComponent<Text>().text = "x" + reward.count;
                Button claim = item.Find("btn_claim").GetComponent<Button>();
                claim.gameObject.SetActive(reward.state == 0);
                int id = reward.id;
                claim.onClick.AddListener(() => NetSender.SendHallMsg("match", "reward", "id", id));
                item.Find("claimed").gameObject.SetActive(reward.state != 0);
            }
        }

        private void OnEnable()
        {
            EventCenter.Listen("recv_arena_reward_info", OnEvtRewardInfo);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("recv_arena_reward_info", OnEvtRewardInfo);
        }

        private void OnDestroy()
        {
            Arena.inst.matchRewardInfo = null;
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }

        private void OnEvtRewardInfo(params object[] arr)
        {
            SetData();
        }
    }
}
