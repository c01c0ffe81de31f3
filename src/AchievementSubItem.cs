/*
 * Drives one sub-achievement row under a category: it shows the name, a red dot and a blue or
 * yellow look. A click broadcasts subId and mainId on "on_click_sub_achievement_item", and every
 * enabled row hears it. The clicked row turns yellow and hides its dot; the others return to blue
 * and recheck their dot. On "show_achievement_main" the rows also recheck their dot.
 */
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class AchievementSubItem : MonoBehaviour
    {
        public TextMeshProUGUI textName;
        public int subId;
        public int mainId;
        public Image bgImg;

        public GameObject redDot;

        public void SetData(MsgAchievementInfo.AchieveSub info)
        {
            textName.text = info.name;
            this.subId = info.sub_id;
            this.mainId = info.main_id;

            // Every row starts in the unselected blue look, whatever was selected before the
            // rebuild.
            textName.color = new Color(27f, 78f, 114f, 255f) / 255f;
            bgImg.sprite = Asset.LoadSprite("atlas_achievement", "achievement_btn_blue1");
            redDot.SetActive(CheckRedDot());

        }
        public void OnClickItem()
        {
            EventCenter.Trigger("on_click_sub_achievement_item", subId, mainId);
        }

        void OnEnable()
        {
            EventCenter.Listen("on_click_sub_achievement_item", OnEvtClickItem);
            EventCenter.Listen("show_achievement_main", OnEvtGetReward);
        }

        void OnDisable()
        {
            EventCenter.Ignore("on_click_sub_achievement_item", OnEvtClickItem);
            EventCenter.Ignore("show_achievement_main", OnEvtGetReward);
        }

        void OnEvtClickItem(params object[] arr)
        {
            if ((int)arr[0] != subId)
            {
                redDot.SetActive(CheckRedDot());
                textName.color = new Color(27f, 78f, 114f, 255f) / 255f;
                bgImg.sprite = Asset.LoadSprite("atlas_achievement", "achievement_btn_blue1");
            }
            else
            {
                // The clicked row hides its dot whatever the detail state is.
                redDot.SetActive(false);
                textName.color = new Color(181f, 74f, 27f, 255f) / 255f;
                bgImg.sprite = Asset.LoadSprite("atlas_achievement", "achievement_btn_yellow1");
            }
        }

        void OnEvtGetReward(params object[] arr)
        {
            // Only while listType is SHOW_DETAIL, and never for the currently open sub, so that row keeps
            // its dot hidden.
            if (Achievement.inst.listType == (int)AchievementListType.SHOW_DETAIL && Achievement.inst.sub_id != subId)
            {
                redDot.SetActive(CheckRedDot());
            }
        }

        bool CheckRedDot()
        {
            if (!Achievement.inst.achieveDetailsDict.ContainsKey(subId))
            {
                return false;
            }
            // Only the first detail counts, because the loop returns on its first pass. An empty
            // list falls through to false.
            foreach (MsgAchievementInfo.AchieveSub.AchieveDetail detail in Achievement.inst.achieveDetailsDict[subId])
            {
                return detail.state == 1;
            }
            return false;
        }
    }
}
