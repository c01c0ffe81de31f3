namespace Fish
{
    /// <summary>Events that drive a robot seat: a shot to verify and a laser hit.</summary>
    public static class RobotEvent
    {
        /// <summary>A robot's shot to verify: user id (long), fire id (int), UI position (Vector2).</summary>
        public const string EVT_ROBOT_FIRE_VERIFY = "evt_robot_fire_verify";
        /// <summary>A robot's laser hit a fish: skill id, fish id, seat id (ints).</summary>
        public const string EVT_ROBOT_LASER_HIT_FISH = "evt_robot_laser_hit_fish";
    }
}
