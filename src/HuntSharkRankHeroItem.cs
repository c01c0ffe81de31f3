/*
 * One row of the hero ranking list, filled from a rank entry: rank, score, head, name and VIP.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class HuntSharkRankHeroItem : MonoBehaviour
    {
        public ActivityRank rank;
        public Text score;
        public Image head;
        public Text name;
        public Text vip;

        public void Init(MsgSeckillingRank.RankDataClass rankData)
        {
            rank.SetRank(rankData.rank);
            score.text = rankData.detail.rankValue.ToString();
            head.sprite = Utils.GetHeadSprite(rankData.detail.headUrl);
            name.text = rankData.detail.name;
            vip.text = "VIP" + rankData.detail.vip;
        }

    }
}
