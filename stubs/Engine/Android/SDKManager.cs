// Stand-in for the Android native SDK's manager class (com.talnotia.plugin.framework.SDKManager):
// of its device and tracking calls, only switching the app log that the client asks for.
namespace com.talnotia.plugin.framework
{
    public class SDKManager
    {
        /// <summary>Whether the app log (install tracking) reports events.</summary>
        public static bool appLogEnabled;

        public static void setAppLogEnabled(int enable)
        {
            appLogEnabled = enable != 0;
        }
    }
}
