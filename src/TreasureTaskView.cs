using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The treasure task (treasure map) view of a game room: SceneGame adds it to the view root
    /// once the table is known. A task's stages show the rank badge of each ranked seat; at the
    /// finish the badges go and each seat's reward flies from the middle of the table to it, its
    /// gold to the seat's gold and its diamonds to the seat.
    /// </summary>
    public class TreasureTaskView : MonoBehaviour
    {
        private TreasureRank rank;

        private void OnEnable()
        {
            EventCenter.Listen("treasure", OnEvtTreasure);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("treasure", OnEvtTreasure);
        }

        private void OnEvtTreasure(params object[] arr)
        {
            MsgTreasureTask msg = (MsgTreasureTask)arr[0];
            if (rank == null)
            {
                rank = Asset.LoadPrefab<TreasureRank>(transform, "ui_game_ui", "treasure_rank");
                rank.HideAllRank();
            }
            if (msg.ranks != null)
            {
                foreach (MsgTreasureTask.SeatRank seat in msg.ranks)
                {
                    rank.SetRank(Position.GetRelativeSeat(seat.seatId), seat.rank);
                }
            }
            if (msg.rewards != null)
            {
                rank.HideAllRank();
                foreach (MsgTreasureTask.SeatReward reward in msg.rewards)
                {
                    Fly(reward);
                }
            }
        }

        private void Fly(MsgTreasureTask.SeatReward reward)
        {
            int relativeSeat = Position.GetRelativeSeat(reward.seatId);
            if (reward.gold > 0)
            {
                TreasureGoldFly gold = Asset.LoadPrefab<TreasureGoldFly>(transform, "ui_game_ui", "treasure_gold_fly");
                gold.ptFrom = Vector2.zero;
                gold.ptTo = Position.GetPropertyPositionUI(relativeSeat);
                gold.seatId = reward.seatId;
                gold.gold = reward.gold;
            }
            if (reward.diamond > 0)
            {
                TreasureDiamondFly diamond = Asset.LoadPrefab<TreasureDiamondFly>(transform, "ui_game_ui", "treasure_diamond_fly");
                diamond.ptFrom = Vector2.zero;
                diamond.ptTo = Position.GetSeatPositionUI(relativeSeat);
                diamond.seatId = reward.seatId;
                diamond.count = reward.diamond;
            }
        }
    }
}
