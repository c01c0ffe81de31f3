/*
 * Names the numeric death-effect codes, so code that reads a fish row's death_effect value can
 * compare it against these constants rather than against bare numbers.
 */
namespace Fish
{
    /// <summary>
    /// Death effects a fish row lists in the fish table's death_effect column, numbered from 1 in
    /// the order GameEffect plays them.
    /// </summary>
    public static class DieEffectID
    {
        /// <summary>
        /// The codes run without gaps from 1 to 24. A value outside that range matches none of
        /// these names.
        /// </summary>
        public const int STOP_ANIM = 1;
        public const int FASTER_ANIM = 2;
        public const int CATCH_ANIM = 3;
        public const int ZOOM_OUT_FADE = 4;
        public const int RAND_ROTATE = 5;
        public const int ZOOM_IN_1 = 6;
        public const int ZOOM_IN_2 = 7;
        public const int SHAKE = 8;
        public const int FADE_OUT_1 = 9;
        public const int FADE_OUT_2 = 10;
        public const int ROTATE_FADE = 11;
        public const int ROTATE_FADE_2 = 12;
        public const int SCREEN_SHAKE_1 = 13;
        public const int SCREEN_SHAKE_2 = 14;
        public const int SCREEN_SHAKE_3 = 15;
        public const int STAR_PARTICLE_SMALL = 16;
        public const int STAR_PARTICLE_BIG = 17;
        public const int SMOKE_PARTICLE = 18;
        public const int FIREWORK_PARTICLE = 19;
        public const int EXPLODE_FLASH = 20;
        public const int GOLD_EXPLODE = 21;
        public const int FIREWORK_BLUE = 22;
        public const int FIREWORK_YELLOW = 23;
        public const int GOLD_BIG_EXPLODE = 24;
    }
}
