/*
 * Fills one row of the end-of-match ranking list from an RMRankData entry: alternating background,
 * score, id as the name, reward, and a medal or rank number. The reward starts as the config
 * description*count for the given level, and for ranks 1 and 2 it is then replaced by the fixed
 * RoomMatchData strings.
 */
using TMPro;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace Fish
{
    public class RoomMatchEndCell : MonoBehaviour
    {
        public Text textRank;
        public TextMeshProUGUI textScore;
        public TextMeshProUGUI textName;
        public TextMeshProUGUI textReward;
        public Image top3;
        public Image bg;

        /// <summary>
        /// i is the row index: even rows show the background and odd rows hide it. The rank 1 and 2
        /// overrides read the level from RoomMatch.Inst, not from the level argument, and any level
        /// other than 1 uses the 300 tables.
        /// </summary>
        public void SetData(RMRankData data, int level, int i)
        {
            if (i % 2 != 0) bg.gameObject.SetActive(false);
            else bg.gameObject.SetActive(true);
            textScore.text = data.score.ToString();
            textName.text = data.id;
            textReward.text = Config.GetRoomTournamentRewardDes(level, data.rank) + "*" + Config.GetRoomTournamentRewardNum(level, data.rank);
            SetRankTop3(textRank, data.rank, top3);

            if (data.rank == 1)
            {
                if (RoomMatch.Inst.roomTournamentLevel == 1)  //30对赛事
                {
                    textReward.text = RoomMatchData._30beiNo1Reward[RoomMatchData.roomMatchIdx];
                }
                else  //300对赛事
                {
                    textReward.text = RoomMatchData._300beiNo1Reward[RoomMatchData.roomMatchIdx];
                }
            }
            else if (data.rank == 2)
            {
                if (RoomMatch.Inst.roomTournamentLevel == 1)
                {
                    textReward.text = RoomMatchData._30beiNo2Reward[RoomMatchData.roomMatchIdx];
                }
                else
                {
                    textReward.text = RoomMatchData._300beiNo2Reward[RoomMatchData.roomMatchIdx];
                }

            }
        }

        /// <summary>
        /// Same mapping as in RoomMatchEnd: ranks 1 to 3 get a medal sprite and hide the number,
        /// and other ranks show the number.
        /// </summary>
        private void SetRankTop3(Text fnt, int rank, Image top3)
        {
            switch (rank)
            {
                case 1:
                    fnt.gameObject.SetActive(false);
                    top3.sprite = Asset.LoadSprite("atlas_common", "common_medal_1");
                    top3.gameObject.SetActive(true);
                    break;
                case 2:
                    fnt.gameObject.SetActive(false);
                    top3.sprite = Asset.LoadSprite("atlas_common", "common_medal_2");
                    top3.gameObject.SetActive(true);
                    break;
                case 3:
                    fnt.gameObject.SetActive(false);
                    top3.sprite = Asset.LoadSprite("atlas_common", "common_medal_3");
                    top3.gameObject.SetActive(true);
                    break;
                default:
                    fnt.gameObject.SetActive(true);
                    fnt.text = rank.ToString();
                    top3.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
