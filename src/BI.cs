using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// Business-intelligence reports: each is a fire-and-forget GET to the web API's
    /// fish3d/api/bi/report with the report id, client id, device id, time and the caller's
    /// key/value pairs as URL parameters.
    /// </summary>
    public class BI
    {
        private static BI instance;
        private readonly HashSet<int> reportedOnce = new HashSet<int>();

        public static BI Inst
        {
            get
            {
                if (instance == null)
                {
                    instance = new BI();
                }
                return instance;
            }
        }

        /// <summary>Reports id; args alternate keys and values, e.g. {"diff", "6.2"}.</summary>
        public void ReportBi(int id, object[] args = null)
        {
            SortedDictionary<string, string> parameters = new SortedDictionary<string, string>();
            parameters["id"] = id.ToString();
            parameters["clientId"] = Global.clientId;
            parameters["uuid"] = Utils.GetDeviceUUID();
            parameters["time"] = Utils.GetTimeStamp().ToString();
            for (int i = 0; args != null && i + 1 < args.Length; i += 2)
            {
                parameters[args[i].ToString()] = args[i + 1]?.ToString();
            }
            Utils.HttpGet(Utils.AdjustUrl(Global.srvUrl) + "fish3d/api/bi/report?" + Utils.GetUrlParams(parameters), 10, null);
        }

        /// <summary>Reports id the first time only, once per run.</summary>
        public void ReportBiJustOnce(int id)
        {
            if (reportedOnce.Add(id))
            {
                ReportBi(id);
            }
        }
    }
}
