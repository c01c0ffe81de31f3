namespace Fish
{
    /// <summary>
    /// Named BI report ids, for reports that callers cast to int; the other ids are passed as
    /// plain numbers.
    /// </summary>
    public enum BI_TYPE
    {
        /// <summary>The game socket connected (NetMonitor).</summary>
        BI_CONNECT_SERVER = 120034,
        /// <summary>A bankrupt player's shot opened the gift shop instead (Logic.CanFire).</summary>
        BI_FAILURE_GIFT_EXPOSE = 120085,
    }
}
