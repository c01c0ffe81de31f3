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

        /// <summary>
        /// Fills one ranking row from the server rank entry.
        /// </summary>
        public void Init(MsgSeckillingRank.RankDataClass randData)
        {
            rank.SetRank(randData.rank);
            score.text = randData.detail.rankValue.ToString();
            head.sprite = Utils.GetHeadSprite(randData.detail.headUrl);
            name.text = randData.detail.name;
            vip.text = "VIP" + randData.detail.vip;
        }

    }
}
