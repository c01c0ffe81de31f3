using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The achievement window, drawn from the snapshot in Achievement: the main categories, the
    /// open one's sub-categories below its row, and the open sub's achievements, each with its
    /// title, points and state, and a claim button while claimable. ShowMainView draws it all
    /// again; InitDetail draws the achievements again, and the sub list too when another main
    /// category has been opened. Opening a category or sub asks the server for its snapshot
    /// (listType SHOW_DETAIL); a claim's reward is shown and the snapshot asked for again
    /// (listType RECEIVE_REWARD). The close button hides the window through its view, the rules
    /// button opens the rules.
    /// </summary>
    public class AchievementMain : WindowBase
    {
        public AchievementMainScrollView mainScrollView;
        public AchievementSubView subView;
        public Transform detailList;

        /// <summary>The main category whose subs are shown, 0 for none.</summary>
        private int shownMainId;

        private void Start()
        {
            ShowMainView();
        }

        private void OnEnable()
        {
            EventCenter.Listen("on_click_main_achievement_item", OnEvtClickMainItem);
            EventCenter.Listen("on_click_sub_achievement_item", OnEvtClickSubItem);
            EventCenter.Listen("get_achievement_reward", OnEvtGetReward);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("on_click_main_achievement_item", OnEvtClickMainItem);
            EventCenter.Ignore("on_click_sub_achievement_item", OnEvtClickSubItem);
            EventCenter.Ignore("get_achievement_reward", OnEvtGetReward);
        }

        public void ShowMainView()
        {
            mainScrollView.Clear();
            List<MsgAchievementInfo.AchieveMain> mains = Achievement.inst.achieveMains;
            for (int i = 0; i < mains.Count; i++)
            {
                GameObject row = mainScrollView.Copy(i);
                if (row == null)
                {
                    break;
                }
                AchievementMainItem item = row.GetComponent<AchievementMainItem>();
                item.SetData(i);
                mainScrollView.mainItemDic[mains[i].main_id] = item;
            }
            shownMainId = 0;
            InitDetail();
        }

        public void InitDetail()
        {
            if (shownMainId != Achievement.inst.main_id)
            {
                ShowSubs();
            }
            if (subView.achievementSubItems.ContainsKey(Achievement.inst.sub_id))
            {
                subView.achievementSubItems[Achievement.inst.sub_id].OnClickItem();
            }
            for (int i = detailList.childCount - 1; i >= 0; i--)
            {
                Destroy(detailList.GetChild(i).gameObject);
            }
            if (!Achievement.inst.achieveDetailsDict.TryGetValue(Achievement.inst.sub_id, out List<MsgAchievementInfo.AchieveSub.AchieveDetail> details))
            {
                return;
            }
            foreach (MsgAchievementInfo.AchieveSub.AchieveDetail detail in details)
            {
                Transform row = Asset.LoadPrefab(detailList, "ui_achievement", "achievement_detail_item").transform;
                row.Find("title").GetComponent<Text>().text = detail.title;
                row.Find("point").GetComponent<Text>().text = detail.achievement_point.ToString();
                row.Find("doing").gameObject.SetActive(detail.state == 0);
                row.Find("done").gameObject.SetActive(detail.state == 2);
                Button claim = row.Find("btn_get").GetComponent<Button>();
                claim.gameObject.SetActive(detail.state == 1);
                int achievementId = detail.achievement_id;
                claim.onClick.AddListener(() => NetSender.SendFishMsg("game", "get_achievement_reward",
                    "main_id", Achievement.inst.main_id, "sub_id", Achievement.inst.sub_id, "achievement_id", achievementId));
            }
        }

        public void OnBtnClose()
        {
            EventCenter.Trigger("hide_achievement_main");
        }

        public void OnBtnRules()
        {
            Popup.Show("ui_achievement", "achievement_rules");
        }

        /// <summary>The subs of the snapshot's main category, opened below its row.</summary>
        private void ShowSubs()
        {
            shownMainId = Achievement.inst.main_id;
            int index = Achievement.inst.achieveMains.FindIndex(main => main.main_id == shownMainId);
            if (index < 0 || !mainScrollView.mainItemDic.ContainsKey(shownMainId))
            {
                subView.Clear();
                subView.gameObject.SetActive(false);
                mainScrollView.ResetList();
                return;
            }
            mainScrollView.mainItemDic[shownMainId].SetSelected(true);
            subView.gameObject.SetActive(true);
            float height = subView.InitList();
            subView.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -mainScrollView.cellHeight * (index + 1));
            mainScrollView.InsertItem(index, height);
        }

        private void OnEvtClickMainItem(params object[] arr)
        {
            int mainId = (int)arr[0];
            if ((bool)arr[1])
            {
                Achievement.inst.listType = (int)AchievementListType.SHOW_DETAIL;
                NetSender.SendGetAchievementInfo(mainId, 0, 0);
                return;
            }
            // Closing the open category folds its subs away.
            shownMainId = 0;
            subView.Clear();
            subView.gameObject.SetActive(false);
            mainScrollView.ResetList();
        }

        private void OnEvtClickSubItem(params object[] arr)
        {
            int subId = (int)arr[0];
            if (subId == Achievement.inst.sub_id)
            {
                return;
            }
            Achievement.inst.listType = (int)AchievementListType.SHOW_DETAIL;
            NetSender.SendGetAchievementInfo((int)arr[1], subId, 0);
        }

        private void OnEvtGetReward(params object[] arr)
        {
            List<MsgCommonItem> rewards = (List<MsgCommonItem>)arr[0];
            List<MsgGiftItem> items = new List<MsgGiftItem>();
            foreach (MsgCommonItem reward in rewards)
            {
                items.Add(new MsgGiftItem(reward.itemId, reward.itemCount));
            }
            GameReward.Inst.ShowReward(items);
            Achievement.inst.listType = (int)AchievementListType.RECEIVE_REWARD;
            NetSender.SendGetAchievementInfo(Achievement.inst.main_id, Achievement.inst.sub_id, (int)arr[2]);
        }
    }
}
