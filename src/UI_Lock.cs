/*
 * Lock skill button whose cooldown runs while lock or fury is on for this seat. Turning either on
 * starts an 18 second cooldown, 21 with prolong, and turning either off clears it only while
 * Game.play.isSkillFury is false.
 */
using UnityEngine;

namespace Fish
{
    public class UI_Lock : UI_Skill
    {
        void OnEnable()
        {
            skillId = 5101;
            // Both ids are fixed here before Init reads the item price.
            itemID = 3101;

            Init();

            EventCenter.Listen("set_lock_stat", OnEventSetLock);
            EventCenter.Listen("set_fury_stat", OnEventSetFury);
            EventCenter.Listen("item_info_chg", OnEventCountChange);//道具数量变更
        }

        void OnDisable()
        {
            EventCenter.Ignore("set_lock_stat", OnEventSetLock);
            EventCenter.Ignore("set_fury_stat", OnEventSetFury);
            EventCenter.Ignore("item_info_chg", OnEventCountChange);//道具数量变更
        }

        void OnEventSetLock(params object[] arr)
        {
            int seatid = (int)arr[0];
            if (seatid == Game.seatId)
            {
                bool state = (bool)arr[1];
                bool useDiamond = (bool)arr[2];
                // Only the lock event charges the player; the fury handler below restarts the
                // cooldown without charging.
                if (state)
                {
                    if (useDiamond)
                    {
                        HandlerPlayerProperty.inst.SubtractDiamond(Config.GetItem(itemID).price);
                    }
                    else
                    {
                        HandlerPlayerProperty.inst.SubtractItem(3101, 1);
                    }
                   

                    StartCD(18 + (Wing.inst.prolong ? 3 : 0));
                    if (Wing.inst.prolong)
                    {
                        WingTip.Inst.Show(WingTip.Types.proLong);
                    }
                }
                else
                {
                    // Keeps the mask showing while fury, which also drives this cooldown, is still
                    // active.
                    if (!Game.play.isSkillFury)
                    {
                        StopCD();
                    }
                }
            }
        }

        void OnEventSetFury(params object[] arr)
        {
            int seatid = (int)arr[0];
            if (seatid == Game.seatId)
            {
                bool state = (bool)arr[1];
                if (state)
                {
                    // A fury start restarts the countdown from full even if a lock cooldown is
                    // already running.
                    StartCD(18 + (Wing.inst.prolong ? 3 : 0));
                }
                else
                {
                    if (!Game.play.isSkillFury)
                    {
                        StopCD();
                    }
                }
            }
        }
    }
}
