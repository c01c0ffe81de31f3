/*
 * Hero ranking tab: asks for the rank on start and, on "update_ranking_data", fills the player's
 * own row, rebuilds the list, and sets each reward slot's icon, count text and tooltip. Rewards
 * map by index onto pointers, icons and descs.
 */
using System;
using UEObject = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class HuntSharkRankHero : MonoBehaviour
    {
        public Text date;
        public ActivityRank myRank;
        public Text myScore;
        public Image head;
        public Text myName;
        public Text myVip;
        public UIScrollView scrooView;

        public ActivityTipsPointer[] pointers;
        public Image[] icons;
        public Text[] descs;

        private void Start()
        {
            NetSender.SendFishMsg("game", "getCNYRank");
        }

        private void OnEnable()
        {
            EventCenter.Listen("update_ranking_data", OnEvtHeroRank);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("update_ranking_data", OnEvtHeroRank);
        }

        private void OnEvtHeroRank(params object[] arr)
        {
            date.text = ActivityHuntShark.inst.date;
            myRank.SetRank(ActivityHuntShark.inst.myRank);
            myScore.text = ActivityHuntShark.inst.myScore.ToString();
            head.sprite = Utils.GetHeadSprite(Me.headUrl);
            myName.text = Me.name;
            myVip.text = "VIP" + Me.vipLevel;

            // The list is cleared and rebuilt from hero data on every update.
            scrooView.Clear();
            for (int i = 0; i < ActivityHuntShark.inst.heros.Count; i++)
            {
                scrooView.Copy(i).GetComponent<HuntSharkRankHeroItem>().Init(ActivityHuntShark.inst.heros[i]);
            }
            
            // Stops at the shorter of the reward list and pointers; icons and descs are indexed
            // alike, so they need as many entries as pointers.
            for (int i = 0; i < ActivityHuntShark.inst.heroItems.Count && i < pointers.Length; i++)
            {
                MsgSeckillingRank.RankRewardClass reward = ActivityHuntShark.inst.heroItems[i];
                // Reward names carry the six-character prefix "item:1" before the item id; for
                // example "item:13088" gives 3088.
                int itemId = int.Parse(reward.name.Substring(6, reward.name.Length - 6));
                Config.Item item = Config.GetItem(itemId);
                // Month card shows a fixed icon and day count, and its tooltip component is
                // destroyed so the slot has no tip; an item missing from config leaves the slot as
                // it was.
                if (itemId == 3088)
                {
                    icons[i].sprite = Asset.LoadSprite("atlas_icon", "icon_month_card");
                    descs[i].text = string.Format("月卡{0}天", reward.count);
                    Destroy(pointers[i]);
                }
                else if (item != null)
                {
                    icons[i].sprite = Asset.LoadSprite("atlas_icon", item.icon);
                    descs[i].text = GetItemCount(reward.name, reward.count);
                    pointers[i].title = Config.Str(item.itemName);
                    pointers[i].desc = Config.Str(item.itemDesc);
                }
            }
        }

        /// <summary>
        /// Some reward names map to fixed labels; any other name shows the plain count.
        /// </summary>
        private string GetItemCount(string itemName, int itemCount)
        {
            if (itemName == "item:13088")
            {
                return string.Format("月卡{0}天", itemCount);
            }
            if (itemName == "item:13133")
            {
                return "首充重置卡";
            }
            if (itemName == "item:13181")
            {
                return "禹王鼎";
            }
            if (itemName == "item:13179")
            {
                return "炼金炉";
            }
            return itemCount.ToString();
        }
    }
}
