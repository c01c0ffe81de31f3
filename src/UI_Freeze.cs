/*
 * Freeze skill button: on this seat's freeze event it charges the player locally, either the item
 * price in diamonds or one item, and starts a 10 second cooldown, or 13 with the wing prolong
 * perk; the unfreeze event ends the cooldown early.
 */
using UnityEngine;

namespace Fish
{
    public class UI_Freeze : UI_Skill
    {
        void OnEnable()
        {
            // Set before Init, which reads the price of itemID.
            skillId = 5102;
            itemID = ItemID.ITEM_FREEZE;

            Init();

            EventCenter.Listen("evt_freeze", OnEventFreeze);
            EventCenter.Listen("evt_unfreeze", OnEventUnfreeze);
            EventCenter.Listen("item_info_chg", OnEventCountChange);//道具数量变更
        }

        void OnDisable()
        {
            EventCenter.Ignore("evt_freeze", OnEventFreeze);
            EventCenter.Ignore("evt_unfreeze", OnEventUnfreeze);
            EventCenter.Ignore("item_info_chg", OnEventCountChange);//道具数量变更
         }

        public void OnEventFreeze(params object[] arr)
        {
            int seatid = (int)arr[0];
            // Payload layout: seat, frozen time (only logged), diamond flag.
            double frozenTime = (double)arr[1];
            bool useDiamond = (bool)arr[2];
            if (seatid == Game.seatId)
            {
                Debug.LogWarning("Start freeze CD " + frozenTime);
                if (useDiamond)
                {
                    HandlerPlayerProperty.inst.SubtractDiamond(Config.GetItem(itemID).price);
                }                
                else
                {
                    HandlerPlayerProperty.inst.SubtractItem(itemID, 1);
                }

                StartCD(10 + (Wing.inst.prolong ? 3 : 0));                

                if (Wing.inst.prolong)
                {
                    WingTip.Inst.Show(WingTip.Types.proLong);
                }
            }
        }

        public void OnEventUnfreeze(params object[] arr)
        {
            StopCD();
        }
    }
}
