/*
 * Drives one top-level achievement category row. It shows the category name and red dot, and
 * switches between a selected yellow look and an unselected blue look. A click flips this row's
 * state and broadcasts its mainId and new state on "on_click_main_achievement_item". Every enabled
 * row hears that event, and any row with a different mainId resets to blue, so at most one
 * distinct category stays selected. SetData must run before any click, since it sets mainId, which
 * the event carries and compares.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Fish
{
    public class AchievementMainItem : MonoBehaviour
    {
        public TextMeshProUGUI textName;
        public Image arrImg;
        public Image bgImg;
        int index;
        public GameRedDot dot;
        int mainId;
        bool isSelected;

        public void SetData(int idx)
        {
            index = idx;
            // idx indexes Achievement.inst.achieveMains directly, so it must be within that list's
            // range.
            MsgAchievementInfo.AchieveMain info = Achievement.inst.achieveMains[idx];
            textName.text = info.name;
            this.mainId = info.main_id;
            dot.SetDotName($"achievement_system_{mainId}");
            dot.SetDotVisibleDefault();
        }

        /// <summary>
        /// Sets the selected (yellow) or unselected (blue) look only; no event is raised, so
        /// siblings are not reset by this call.
        /// </summary>
        public void SetSelected(bool selected)
        {
            isSelected = selected;
            // Colour channels are written in 0–255 and divided by 255, so 151 becomes about 0.59.
            // The same two colours reappear in OnClickItem and OnEvtClickItem.
            textName.color = (selected ? new Color(151f, 61f, 26f, 255f) : new Color(10f, 66f, 178f, 255f)) / 255f;
            arrImg.sprite = Asset.LoadSprite("atlas_achievement", selected ? "achievement_arrow_yellow" : "achievement_arrow_blue");
            bgImg.sprite = Asset.LoadSprite("atlas_achievement", selected ? "achievement_btn_yellow" : "achievement_btn_blue");
        }

        public void OnClickItem()
        {
            if (isSelected)
            {
                isSelected = false;
                textName.color = new Color(10f, 66f, 178f, 255f) / 255f;
                arrImg.sprite = Asset.LoadSprite("atlas_achievement", "achievement_arrow_blue");
                bgImg.sprite = Asset.LoadSprite("atlas_achievement", "achievement_btn_blue");
            }
            else
            {
                isSelected = true;
                textName.color = new Color(151f, 61f, 26f, 255f) / 255f;
                arrImg.sprite = Asset.LoadSprite("atlas_achievement", "achievement_arrow_yellow");
                bgImg.sprite = Asset.LoadSprite("atlas_achievement", "achievement_btn_yellow");
            }
            // The sender also receives this event, but its own mainId matches, so OnEvtClickItem
            // leaves the state set just above.
            EventCenter.Trigger("on_click_main_achievement_item", mainId, isSelected);
        }

        void OnEnable()
        {
            EventCenter.Listen("on_click_main_achievement_item", OnEvtClickItem);
        }

        void OnDisable()
        {
            EventCenter.Ignore("on_click_main_achievement_item", OnEvtClickItem);
        }

        /// <summary>
        /// Rows sharing the clicked mainId are left as they are. Only rows registered in OnEnable
        /// are reached, so disabled rows keep their look.
        /// </summary>
        void OnEvtClickItem(params object[] arr)
        {
            if ((int)arr[0] != mainId)
            {
                isSelected = false;
                textName.color = new Color(10f, 66f, 178f, 255f) / 255f;
                arrImg.sprite = Asset.LoadSprite("atlas_achievement", "achievement_arrow_blue");
                bgImg.sprite = Asset.LoadSprite("atlas_achievement", "achievement_btn_blue");
            }
        }
    }
}
