namespace Fish
{
    /// <summary>
    /// The golden pig event of the game room. goldPigState is the stage the room view shows on
    /// start: -1 unknown, 0 none, 1 the pig is coming, 2 the pig is out; inGoldenPig says the
    /// player is in an event, also before its stage is known. The view resets both when it goes.
    /// </summary>
    public class GoldenPig
    {
        public static GoldenPig inst = new GoldenPig();

        public int goldPigState = -1;
        public bool inGoldenPig;
        /// <summary>The pending chip gain of the local seat's kill reward (0 for none).</summary>
        public int goldPigEvtId;
        /// <summary>The shared lottery pool, shown when pig_lottery_pool fires.</summary>
        public long lotteryPool;
        /// <summary>The last kill reward, for the slot and lucky panels.</summary>
        public MsgPigBossKillReward killReward;

        /// <summary>The fish game's data says whether the player is in a golden pig event.</summary>
        public void InitGameData(MsgGameData msg)
        {
            if (msg.gameId != Global.fishGameId || msg.gdata == null)
            {
                return;
            }
            inGoldenPig = msg.gdata.inGoldenPig;
        }

        /// <summary>The room's event stage, as the server tells it on entering.</summary>
        public void OnGoldPigInfo(MsgPigBossInfo msg)
        {
            goldPigState = msg.state;
            inGoldenPig = msg.state > 0;
            lotteryPool = msg.pool;
        }

        public void OnGoldPigStart(MsgPigBossStart msg)
        {
            goldPigState = 1;
            inGoldenPig = true;
        }

        public void OnGoldPigEnd()
        {
            goldPigState = 0;
            inGoldenPig = false;
        }

        public void OnGoldPigLotteryPool(MsgGameCoLotteryPool msg)
        {
            lotteryPool = msg.pool;
        }

        /// <summary>
        /// The pig is caught: keeps the reward, then tells the view where the pig died and which
        /// seat spins the slot, in that order.
        /// </summary>
        public void OnGoldPigSlot(MsgPigBossKillReward msg)
        {
            killReward = msg;
            EventCenter.Trigger("game_pig_die", msg.fishId);
            EventCenter.Trigger("game_pig_slot", msg.seatId);
        }

        /// <summary>Leaving the room drops what belonged to its event.</summary>
        public void GoldenPigRelease()
        {
            goldPigEvtId = 0;
            lotteryPool = 0;
            killReward = null;
        }
    }
}
