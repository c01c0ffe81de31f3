/*
 * Nuclear bomb button sharing events with UI_SuperNbomb: both fill their mask when either bomb
 * skill 5110 or 5111 begins for this seat, but only skill 5110 charges here, and any nbomb_fire
 * for this seat starts an 18 second cooldown. Its skillId and itemID come from serialized fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UI_Nbomb : UI_Skill
    {

        void OnEnable()
        {
            Init();
            EventCenter.Listen("nbomb_begin", OnEventNbombBegin);
            EventCenter.Listen("nbomb_fire", OnEventNbombFire);
            EventCenter.Listen("item_info_chg", OnEventCountChange);//道具数量变更
        }

        void OnDisable()
        {
            EventCenter.Ignore("nbomb_begin", OnEventNbombBegin);
            EventCenter.Ignore("nbomb_fire", OnEventNbombFire);
            EventCenter.Ignore("item_info_chg", OnEventCountChange);//道具数量变更
        }


        public void OnEventNbombBegin(params object[] arr)
        {
            if ((int)arr[0] != Game.seatId)
            {
                return;
            }

            int skillid = (int)arr[1];
            if (skillid != 5110 && skillid != 5111)
            {
                return;
            }

            // The diamond flag is at index 3; index 2 is not read here.
            bool isDiamond = (bool)arr[3];

            if(maskImage != null){
                maskImage.fillAmount = 1;
            }
            
            if (skillid == 5110)
            {
                if (isDiamond)
                {
                    // Charges a fixed 200 diamonds rather than the configured price, then returns
                    // so no item is spent as well.
                    HandlerPlayerProperty.inst.SubtractDiamond(200);
                    return;
                }
                HandlerPlayerProperty.inst.SubtractItem(itemID, 1);
            }
        }

        public void OnEventNbombFire(params object[] arr)
        {
            if ((int)arr[0] != Game.seatId)
            {
                return;
            }

            StartCD(18);
        }

        public override void OnClick()
        {
            // Empty buttons for players below VIP 2 show a message instead of going to the diamond
            // path.
            if (count == 0 && Me.vipLevel < 2)
            {
                MessageBox.Inst.Show(Config.Str("string_xuyaoVIP2cainenggoumaihedanjinengo"));

                return;
            }
            base.OnClick();
        }
    }
}
