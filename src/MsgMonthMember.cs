/*
 * A field-only reward shape, whose gift items register property events when built.
 */
using System.Collections.Generic;
namespace Fish
{
    /// <summary>Month card daily reward (game_member_daily_reward).</summary>
    public class MsgMonthMemReward
    {
        public int code;
        public List<MsgGiftItem> rewards;
        public MsgArtifactAddition artifactAddition;
    }
}
