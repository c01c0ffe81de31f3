namespace Fish
{
    /// <summary>What the lobby shows from the server: the notice page, the pearl gift art and the activity list.</summary>
    public static class Hall
    {
        /// <summary>The lobby notice page (user_hallNotice).</summary>
        public static string notice_url = "";
        /// <summary>The pearl gift's art resource name.</summary>
        public static string pearl_res = "";
        /// <summary>The last lobby activity update.</summary>
        public static MsgNewActivityUpdate activity;

        public static void SetActivity(MsgNewActivityUpdate msg)
        {
            activity = msg;
        }
    }
}
