using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The reward window: each reward's icon and count in the slots item0, item1, ..., the shop
    /// bonus in addition; its OK button (btn_ok) closes it, and closing makes the rewards'
    /// registered property changes land, so the balances update, and ends the reward's animation
    /// (lottery_reward_ani_finish).
    /// </summary>
    public class GameRewardView : WindowBase
    {
        private readonly List<MsgGiftItem> shown = new List<MsgGiftItem>();

        public void ShowReward(List<MsgGiftItem> items, MsgArtifactAddition addition = null)
        {
            shown.AddRange(items);
            for (int i = 0; i < items.Count; i++)
            {
                Transform slot = transform.Find("item" + i);
                slot.Find("icon").GetComponent<Image>().sprite = Asset.LoadSprite("atlas_icon", Config.GetItemIcon(items[i]._id));
                slot.Find("count").GetComponent<Text>().text = Utils.AbbrWan(items[i]._count);
            }
            Transform bonus = transform.Find("addition");
            bonus.gameObject.SetActive(addition != null && addition.ratio > 0);
            if (addition != null)
            {
                bonus.GetComponent<Text>().text = "+" + addition.ratio + "%";
            }
            Button ok = transform.Find("btn_ok").GetComponent<Button>();
            ok.onClick.AddListener(CloseWindow);
        }

        private void OnDestroy()
        {
            foreach (MsgGiftItem item in shown)
            {
                EventCenter.Trigger(PropertyEvents.event_add_property, item._evtId);
            }
            EventCenter.Trigger("lottery_reward_ani_finish");
        }
    }
}
