using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The newbie red envelope view of a game room: SceneGame adds it to the view root once the
    /// table is known. While the envelope runs its task title shows (ui_game_ui/
    /// newbie_reward_title, through the task titles) with the chips and shots still needed for
    /// the next draw; once none are, the draw button shows and asks for the draw. The exchange button asks
    /// to exchange the envelope. When the envelope ends its title goes.
    /// </summary>
    public class NewbieRewardView : MonoBehaviour
    {
        private Transform title;

        private void Start()
        {
            OnEvtChange();
        }

        private void OnEnable()
        {
            EventCenter.Listen("newbie_reward_change", OnEvtChange);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("newbie_reward_change", OnEvtChange);
        }

        private void OnEvtChange(params object[] arr)
        {
            if (!NewbieReward.isShowNewbieTask)
            {
                EventCenter.Trigger(GameTaskConst.EVT_TASK_TITLE_HIDE, "ui_game_ui", GameTaskConst.TITLE_NAME_NEWBIE_REWARD);
                return;
            }
            EventCenter.Trigger(GameTaskConst.EVT_TASK_TITLE_SHOW, "ui_game_ui", GameTaskConst.TITLE_NAME_NEWBIE_REWARD);
            Transform shown = transform.Find(GameTaskConst.TITLE_NAME_NEWBIE_REWARD);
            if (shown == null)
            {
                return;
            }
            if (shown != title)
            {
                title = shown;
                title.Find("btn_draw").GetComponent<Button>().onClick.AddListener(() => NetSender.SendFishMsg("game", "new_user_fowfmpqft_lottery"));
                title.Find("btn_exchange").GetComponent<Button>().onClick.AddListener(() => NetSender.SendFishMsg("game", "new_user_fowfmpqft_huanqu"));
            }
            title.Find("chips").GetComponent<Text>().text = NewbieReward.inst.needCostChip.ToString();
            title.Find("fireNum").GetComponent<Text>().text = NewbieReward.inst.needFireNum.ToString();
            title.Find("btn_draw").gameObject.SetActive(NewbieReward.inst.needCostChip <= 0);
        }
    }
}
