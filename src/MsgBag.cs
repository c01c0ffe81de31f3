namespace Fish
{
    /// <summary>item_fish_buy: result of buying a bag item.</summary>
    public class MsgBagItemBuy
    {
        public int code;
    }

    /// <summary>item_fish_exchange: result of exchanging a phone-credit card.</summary>
    public class MsgBagCardUse
    {
        public int code;
        public long userId;
    }

    /// <summary>game_batteryItemUse: result of using a cannon item; 0 unlocked, 2 already owned.</summary>
    public class MsgBatteryItemUse
    {
        public int code;
    }

    /// <summary>crystalResolve: result of resolving crystals into spar; reason 0 is success.</summary>
    public class MsgCrystalResolve
    {
        public int reason;
        public int spar;
    }
}
