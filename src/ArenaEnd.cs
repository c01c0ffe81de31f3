/*
 * Result window for an arena match: fills score, bonus percentages, rank and reward from a result
 * message, and leaves for the lobby when closed.
 */
using System;
using UEObject = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class ArenaEnd : WindowBase
    {
        public Animator ani;
        public Text score;
        public Text maxScore;
        public Text vipAdd;
        public Text weaponAdd;
        public Text artAdd;
        public Text rank;
        public Text totalScore;
        public Text rewardNum;
        public Image rewardIcon;

        public void OnBtnClose()
        {
            // Game state is released before the lobby scene loads.
            Game.Release();
            SceneLoading.LoadScene("lobby", "lobby");
        }

        public void InitData(MsgArenaMatchResult result)
        {
            score.text = result.score.ToString();
            vipAdd.text = result.vipAdd + "%";
            weaponAdd.text = result.weaponAdd + "%";
            totalScore.text = result.totalScore.ToString();
            maxScore.text = result.topScore.ToString();
            artAdd.text = result.artifactAdd + "%";
            rank.text = result.rank.ToString(); ;
            // Rank 0 or below leaves the reward count and icon untouched.
            if(result.rank > 0)
            {
                // Tier lookup: ranks 1 to 3 use their own tier, 4 to 10 tier 4, 11 to 50 tier 5,
                // 51 to 100 tier 6; e.g. rank 30 gives tier 5. Ranks above 100 keep this tier-1
                // lookup.
                Config.ConfigCompetitionReward reward = Config.GetArenaReward(1);
                if (result.rank >= 1 && result.rank <= 3)
                {
                    reward = Config.GetArenaReward(result.rank);
                }
                else if (result.rank >= 4 && result.rank <= 10)
                {
                    reward = Config.GetArenaReward(4);
                }
                else if (result.rank >= 11 && result.rank <= 50)
                {
                    reward = Config.GetArenaReward(5);
                }
                else if (result.rank >= 51 && result.rank <= 100)
                {
                    reward = Config.GetArenaReward(6);
                }
                rewardNum.text = "x" + reward.reward_number;
                Config.Item item = Config.GetItem(reward.reward_type);
                string icon = item.bigIcon;
                // The item's big icon is loaded from the shared icon atlas.
                rewardIcon.sprite = Asset.LoadSprite("atlas_icon", icon);
            }
        }
    }
}
