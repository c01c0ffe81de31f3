/*
 * One row of the damage ranking: ranks 1 to 3 get coloured cards and medals, others a blue card
 * with the number.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class HuntSharkRankHurtItem : MonoBehaviour
    {
        public Image bg;
        public Image medal;
        public Text rank;
        public Image icon;
        public Text count;
        public Text userName;
        public Text score;

        public void Init(ActivityHuntShark.HurtItem hurtItem)
        {
            string bgSpriteName = "arena_lobby_card_blue";
            if (hurtItem.rank == 1)
                bgSpriteName = "arena_lobby_card_yellow";
            else if (hurtItem.rank == 2)
                bgSpriteName = "arena_lobby_card_purple";
            else if (hurtItem.rank == 3)
                bgSpriteName = "arena_lobby_card_green";
            bg.sprite = Asset.LoadSprite("atlas_arena_lobby", bgSpriteName);

            if (hurtItem.rank >= 1 && hurtItem.rank <= 3)
            {
                medal.gameObject.SetActive(true);
                rank.gameObject.SetActive(false);
                string spriteName = "common_medal_" + hurtItem.rank;
                medal.sprite = Asset.LoadSprite("atlas_common", spriteName);
            }
            else
            {
                medal.gameObject.SetActive(false);
                rank.gameObject.SetActive(true);
                // Rank 6 stands for places 6 to 10 and shows a fixed label in place of a name;
                // ranks 4 and 5 show number and name.
                rank.text = hurtItem.rank == 6 ? "6-10" : hurtItem.rank.ToString();
            }
            icon.sprite = Asset.LoadSprite("atlas_icon", hurtItem.itemIcon);
            count.text = "x" + hurtItem.itemCount.ToString();
            userName.text = hurtItem.rank == 6 ? "前10名需秒伤" : hurtItem.userName;
            score.text = hurtItem.score.ToString();
        }
    }
}
