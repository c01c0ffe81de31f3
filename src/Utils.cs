namespace Fish
{
    /// <summary>
    /// Helpers shared across the client.
    /// </summary>
    public class Utils
    {
        /// <summary>The URL with a trailing slash, so paths can be appended to it.</summary>
        public static string AdjustUrl(string url)
        {
            return url.EndsWith("/") ? url : url + "/";
        }
    }
}
