/*
 * Names the boss fish ids so that effect code can test a fish's id against a constant. Each
 * constant's value equals the number in its name.
 */
namespace Fish
{
    /// <summary>
    /// Resource ids of the fish that get their own effects (bosses), as the fish table numbers
    /// them.
    /// </summary>
    public static class FishID
    {
        /// <summary>
        /// The ids fall into three bands: 1401 to 1410, 1501 to 1512, and 1601 alone. No named id
        /// lies between the bands.
        /// </summary>
        public const int FISH_BOSS1401 = 1401;
        public const int FISH_BOSS1402 = 1402;
        public const int FISH_BOSS1403 = 1403;
        public const int FISH_BOSS1404 = 1404;
        public const int FISH_BOSS1405 = 1405;
        public const int FISH_BOSS1406 = 1406;
        public const int FISH_BOSS1407 = 1407;
        public const int FISH_BOSS1408 = 1408;
        public const int FISH_BOSS1409 = 1409;
        public const int FISH_BOSS1410 = 1410;
        public const int FISH_BOSS1501 = 1501;
        public const int FISH_BOSS1502 = 1502;
        public const int FISH_BOSS1503 = 1503;
        public const int FISH_BOSS1504 = 1504;
        public const int FISH_BOSS1505 = 1505;
        public const int FISH_BOSS1506 = 1506;
        public const int FISH_BOSS1507 = 1507;
        public const int FISH_BOSS1508 = 1508;
        public const int FISH_BOSS1509 = 1509;
        public const int FISH_BOSS1510 = 1510;
        public const int FISH_BOSS1511 = 1511;
        public const int FISH_BOSS1512 = 1512;
        public const int FISH_BOSS1601 = 1601;
    }
}
