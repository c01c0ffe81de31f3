using System.Collections.Generic;

namespace Fish
{
    /// <summary>game_discount_gift_bkrpt / table_call2_discount_gift_bkrpt: the relief gift offer.</summary>
    public class MsgDoleUpdate
    {
        public bool needLottery;
        public int showType;
        public Gift gift1;
        public Gift gift2;

        /// <summary>One offered gift.</summary>
        public class Gift
        {
            public string prodId;
        }
    }

    /// <summary>game_discount_gift_lottery / table_call2_discount_gift_lottery: the relief gift draw; code 0 with what it won.</summary>
    public class MsgDoleLottery
    {
        public int code;
        public List<MsgGiftItem> rewards;
    }
}
