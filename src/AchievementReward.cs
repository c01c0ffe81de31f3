/*
 * Shows a reward by loading its named icon sprite from "atlas_icon".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class AchievementReward : MonoBehaviour
    {
        public Text textCount;
        public Image icon;

        public void SetRewardData(string iconName, int count)
        {
            icon.sprite = Asset.LoadSprite("atlas_icon", iconName);
        }
    }
}
