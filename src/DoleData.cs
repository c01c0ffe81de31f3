namespace Fish
{
    /// <summary>
    /// The relief gift offered on bankruptcy: the last offer, the gift being bought, the window
    /// the lobby still has to show (showType, 0 for none) and the last draw.
    /// </summary>
    public class DoleData
    {
        public static DoleData inst = new DoleData();

        public MsgDoleUpdate info;
        public MsgDoleUpdate.Gift buyGift;
        public int showType;
        public MsgDoleLottery win;
    }
}
