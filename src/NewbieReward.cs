using System;

namespace Fish
{
    /// <summary>
    /// The newbie red envelope of the game room: whether it runs, the chips the player still has
    /// to fire before the next draw and the shots that takes at the current cannon multiple.
    /// Each change fires newbie_reward_change.
    /// </summary>
    public class NewbieReward
    {
        public static NewbieReward inst = new NewbieReward();
        /// <summary>Whether the envelope runs for this player, so its title shows and shots count.</summary>
        public static bool isShowNewbieTask;

        public double needCostChip;
        public double needFireNum;
        /// <summary>The chips the last shot cost, i.e. the cannon multiple in use.</summary>
        private int shotCost;

        public void SetNewbieReward(MsgNewBieRewardInfo msg)
        {
            isShowNewbieTask = msg.isOpen == 1;
            SetNeedCostChip(msg.needCostChip);
        }

        /// <summary>A draw was made: the next one needs the chips the server gives now.</summary>
        public void SetNewbieRewardLottery(MsgNewBieRewardLottery msg)
        {
            SetNeedCostChip(msg.needCostChip);
        }

        /// <summary>The envelope was exchanged for its reward, which ends it.</summary>
        public void SetNewbieRewardHuanqu(MsgNewBieRewardHuanqu msg)
        {
            isShowNewbieTask = false;
            SetNeedCostChip(0);
        }

        /// <summary>An accepted shot of gold chips counts toward the next draw.</summary>
        public void OnFireResponse(int gold, int weaponId)
        {
            if (!isShowNewbieTask || gold <= 0)
            {
                return;
            }
            shotCost = gold;
            SetNeedCostChip(Math.Max(0, needCostChip - gold));
        }

        /// <summary>Leaving the room: the room's envelope state goes with it.</summary>
        public void ResetNewbieData()
        {
            isShowNewbieTask = false;
            needCostChip = 0;
            needFireNum = 0;
            shotCost = 0;
        }

        private void SetNeedCostChip(double chips)
        {
            needCostChip = chips;
            needFireNum = shotCost > 0 ? Math.Ceiling(needCostChip / shotCost) : 0;
            EventCenter.Trigger("newbie_reward_change");
        }
    }
}
