/*
 * Super nuclear bomb button, the counterpart of UI_Nbomb on the same events: it fills its mask
 * when either bomb skill 5110 or 5111 begins for this seat, charges only for 5111, and starts an
 * 18 second cooldown on any nbomb_fire for this seat. Empty buttons need VIP 5 to reach the
 * diamond path.
 */
using Fish;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UI_SuperNbomb : UI_Skill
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

            // The diamond flag is at index 3 of the begin payload.
            bool isDiamond = (bool)arr[3];

            if(maskImage != null){
                maskImage.fillAmount = 1;
            }
            if (skillid == 5111)
            {
                if (isDiamond)
                {
                    // A fixed 2000 diamonds are charged rather than the configured price;
                    // otherwise one item is spent.
                    HandlerPlayerProperty.inst.SubtractDiamond(2000);
                    Debug.Log(1);
                }
                else
                {
                    HandlerPlayerProperty.inst.SubtractItem(itemID, 1);
                }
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
            if (count == 0 && Me.vipLevel < 5)
            {
                MessageBox.Inst.Show(Config.Str("string_xuyaoVIP5cainenggoumaichaojihedanjinengo"));

                return;
            }
            base.OnClick();
        }
    }
}
