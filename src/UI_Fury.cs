/*
 * Fury skill button built on UI_Skill: this seat's set_fury_stat event either charges the player
 * and starts an 18 second cooldown, 21 with prolong, showing a tip for each active wing perk, or
 * stops the cooldown. Its icon tier follows the wing and VIP state and is refreshed when VIP info
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UI_Fury : UI_Skill
    {
        public Image iconImage;

        void OnEnable()
        {
            skillId = 5104;
            itemID = ItemID.ITEM_MULTI;

            Init();

            SetIcon();

            EventCenter.Listen("set_fury_stat", OnEventSetFury);
            EventCenter.Listen("evt_vip_info_change", SetIcon);
            EventCenter.Listen("item_info_chg", OnEventCountChange);//道具数量变更
        }

        void OnDisable()
        {
            EventCenter.Ignore("set_fury_stat", OnEventSetFury);
            EventCenter.Ignore("evt_vip_info_change", SetIcon);
            EventCenter.Ignore("item_info_chg", OnEventCountChange);//道具数量变更
            
        }

        private void OnEventSetFury(params object[] arr)
        {
            int seatid = (int)arr[0];
            if (seatid == Game.seatId)
            {
                bool state = (bool)arr[1];
                bool useDiamond = (bool)arr[2];
                // A true state means fury switched on; false clears the cooldown mask at once.
                if (state)
                {
                    if (useDiamond)
                    {
                        HandlerPlayerProperty.inst.SubtractDiamond(Config.GetItem(itemID).price);
                    }
                    else
                    {
                        HandlerPlayerProperty.inst.SubtractItem(ItemID.ITEM_MULTI, 1);
                    }


                    StartCD(18 + (Wing.inst.prolong ? 3 : 0));

                    if (Wing.inst.autoLock)
                    {
                        WingTip.Inst.Show(WingTip.Types.autoLock);
                    }

                    if (Wing.inst.furyUp)
                    {
                        WingTip.Inst.Show(WingTip.Types.furyUp);
                    }

                    if (Wing.inst.prolong)
                    {
                        WingTip.Inst.Show(WingTip.Types.proLong);
                    }
                }
                else
                {
                    StopCD();
                }
            }
        }

        public override void OnClick()
        {
            // With no items left, players below VIP 3 get a message instead of the diamond
            // purchase path in base.OnClick.
            if (count == 0 && Me.vipLevel < 3)
            {
                MessageBox.Inst.Show(Config.Str("string_xuyaoVIP3cainenggoumaikuangbaojinengo"));

                return;
            }
            base.OnClick();

        }

        void SetIcon(params object[] arr)
        {
            // The tier starts at 1 and rises by one for the furyUp perk and by one for VIP 5 or
            // above, so it ranges from 1 to 3; e.g. furyUp with VIP 6 loads "icon_fury3".
            int furyLevel = 1;
            if (Wing.inst.furyUp)
            {
                furyLevel++;
            }

            int vipLevel = Me.vipLevel;
            if (vipLevel >= 5)
            {
                furyLevel++;
            }

            iconImage.sprite = Asset.LoadSprite("atlas_icon", "icon_fury" + furyLevel);
            // The tier is also stored on Me for other code to read.
            Me.furyLevel = furyLevel;
        }
    }
}
