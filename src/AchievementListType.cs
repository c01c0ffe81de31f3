namespace Fish
{
    /// <summary>What the achievement popup shows on its next refresh: a sub's details or the main page after a reward.</summary>
    public enum AchievementListType
    {
        SHOW_DETAIL,
        RECEIVE_REWARD,
    }
}
