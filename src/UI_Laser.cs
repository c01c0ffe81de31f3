/*
 * Laser skill button whose skillId and itemID come from its serialized fields, so several buttons
 * can cover the different laser skills 5106 to 5109.
 */
using UnityEngine;

namespace Fish
{
    public class UI_Laser : UI_Skill
    {
        void OnEnable()
        {
            Init();
            EventCenter.Listen("laser_begin", OnEventLaserBegin);
            EventCenter.Listen("laser_fire", OnEventLaserFire);
            EventCenter.Listen("item_info_chg", OnEventCountChange);//道具数量变更
        }

        void OnDisable()
        {
            EventCenter.Ignore("laser_begin", OnEventLaserBegin);
            EventCenter.Ignore("laser_fire", OnEventLaserFire);
            EventCenter.Ignore("item_info_chg", OnEventCountChange);//道具数量变更
        }

        public void OnEventLaserBegin(params object[] arr)
        {
            if ((int)arr[0] != Game.seatId)
            {
                return;
            }

            int skillid = (int)arr[1];
            if (skillid != 5106 && skillid != 5107 && skillid != 5108 && skillid != 5109)
            {
                return;
            }
            // Every laser button for this seat fills its mask when any of the four begins; only
            // the button for the started skill spends an item.
            maskImage.fillAmount = 1;

            if (skillid == skillId)
            {
                HandlerPlayerProperty.inst.SubtractItem(itemID, 1);
            }
        }

        public void OnEventLaserFire(params object[] arr)
        {
            if ((int)arr[0] != Game.seatId)
            {
                return;
            }

            // The skill id sits at index 2 in this payload, unlike index 1 in laser_begin; any of
            // the four starts an 18 second cooldown on each laser button.
            int skillid = (int)arr[2];
            if (skillid != 5106 && skillid != 5107 && skillid != 5108 && skillid != 5109)
            {
                return;
            }

            StartCD(18);
        }

        public override void OnClick()
        {   
            if (count == 0)
            {
                // There is no diamond path here: empty buttons show a message keyed by itemID
                // minus 3105, e.g. itemID 3106 reads "string_meiyoujiguang1".
                string strskill = "string_meiyoujiguang" + (itemID - 3105);
                string tips = Config.Str(strskill);
                MessageBox.Inst.Show(tips);
            }
            else
            {
                base.OnClick();
            }
        }
    }
}
