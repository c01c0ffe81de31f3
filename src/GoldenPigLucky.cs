using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The lucky panel that follows the local player's golden pig slot: it shows the chips the
    /// kill reward brought and goes when closed, or by itself after five seconds.
    /// </summary>
    public class GoldenPigLucky : MonoBehaviour
    {
        public Text rewardNum;

        private void Start()
        {
            MsgPigBossKillReward reward = GoldenPig.inst.killReward;
            rewardNum.text = reward != null ? Utils.GetGainNumberString(reward.rewardChip) : "";
            Destroy(gameObject, 5f);
        }

        public void OnBtnClose()
        {
            Destroy(gameObject);
        }
    }
}
