using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// Shows what the player was given (and a shop bonus) in the reward window; the window makes
    /// each reward's registered property change land when it closes.
    /// </summary>
    public class GameReward
    {
        public static readonly GameReward Inst = new GameReward();

        /// <summary>Opens reward_1 to reward_5 of ui_common, the layout for that many rewards.</summary>
        public void ShowReward(List<MsgGiftItem> items, MsgArtifactAddition addition = null)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            GameRewardView view = Popup.Show<GameRewardView>("ui_common", "reward_" + System.Math.Min(items.Count, 5));
            if (view != null)
            {
                view.ShowReward(items, addition);
            }
        }
    }
}
