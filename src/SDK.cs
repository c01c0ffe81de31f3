/*
 * Requests connection data from the server. clientId, token and userId go into a SortedDictionary,
 * so the query string lists them in key order. The query is sent to fish3d/getconn under the
 * adjusted server URL, and the reply is passed to cb.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    public class SDK
    {
        public static void GetConn(System.Action<int, string> cb)
        {
            var parameters = new SortedDictionary<string, string>();
            parameters.Add("clientId", Global.clientId);
            parameters.Add("token", Global.token);
            parameters.Add("userId", Me.userId.ToString());
            var param = Utils.GetUrlParams(parameters);
            Utils.HttpGet(Utils.AdjustUrl(Global.srvUrl) + "fish3d/getconn?" + param, 5, cb);
        }
    }
}
