namespace Fish
{
    /// <summary>
    /// Item ids in the item lists of catches and drops. Gold is item 1 there (the lottery counts a
    /// boss's coins from it); bag items keep their item-table ids (lasers 3106-3109, crystals
    /// 3111-3114, nukes 3110 and 3126). Ids below 100 are not bag items: they only drive effects.
    /// </summary>
    public static class ItemID
    {
        public const int GOLD = 1;
        public const int DIAMOND = 2;
        public const int NUM = 3;
        public const int ARENA_SCORE = 4;
        public const int ARENA_BULLET = 5;
        public const int MINI_CARD = 6;

        public const int WEAPON_POS_CHANGE = 11;
        public const int WEAPON_LIMIT_ADD = 12;
        public const int WEAPON_DRAGON_BONE_BORN_POS = 13;
        public const int WEAPON_DRAGON_BONE_TOP_POS = 14;
        public const int WEAPON_DRAGON_BONE_CENTER_POS = 15;
        public const int WEAPON_COOL_TIME_REDUCE = 16;
        public const int WEAPON_HURT_HIGH = 17;
        public const int WEAPON_FIRE_COOL_ACCELERATE = 18;
        public const int WEAPON_FIRE_COOL_COUNT_DOWN = 19;

        public const int ITEM_FREEZE = 3102;
        public const int ITEM_MULTI = 3104;
        public const int LASER1 = 3106;
        public const int LASER2 = 3107;
        public const int LASER3 = 3108;
        public const int LASER4 = 3109;
        public const int ITEM_BOMB1 = 3110;
        public const int CRYSTAL1 = 3111;
        public const int CRYSTAL2 = 3112;
        public const int CRYSTAL3 = 3113;
        public const int CRYSTAL4 = 3114;
        public const int ITEM_BOMB2 = 3126;
        public const int ITEM_SHARK = 3145;
    }
}
