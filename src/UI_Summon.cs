/*
 * Summon skill button: this seat's skill_summon event starts a 2 second cooldown and charges the
 * item price in diamonds or one item, depending on the flag at index 2. Clicks are refused with a
 * tip while Game.play.frozenBgnTime is above zero.
 */
using UnityEngine;

namespace Fish
{
    public class UI_Summon : UI_Skill
    {

        void OnEnable()
        {
            // Both ids are fixed here before Init reads the item price.
            skillId = 5103;
            itemID = 3103;

            Init();

            EventCenter.Listen("skill_summon", OnEventSummon);
            EventCenter.Listen("item_info_chg", OnEventCountChange);//道具数量变更
        }

        void OnDisable()
        {
            EventCenter.Ignore("skill_summon", OnEventSummon);
            EventCenter.Ignore("item_info_chg", OnEventCountChange);//道具数量变更
        }

        public void OnEventSummon(params object[] arr)
        {
            int seatid = (int)arr[0];
            if (seatid == Game.seatId)
            {
                StartCD(2f);
                bool useDiamond = (bool)arr[2];
                if (useDiamond)
                {
                    HandlerPlayerProperty.inst.SubtractDiamond(Config.GetItem(itemID).price);
                }
                else
                {
                    HandlerPlayerProperty.inst.SubtractItem(3103, 1);
                }
            }
        }

        public override void OnClick()
        {
            //在冻结状态时不能使用召唤技能
            if (Game.play.frozenBgnTime > 0)
            {
                string tips = Config.Str("string_qingbingdongjieshuzaishiyongba");
                MessageTip2.Inst.Show(tips, MessageTip2.MessageTypes.skill);
                return;
            }

            base.OnClick();
        }
    }
}
