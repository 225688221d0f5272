using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Posts to the timeline endpoint with no query parameters and logs the reply's stat. ParseData
    /// always returns true.
    /// </summary>
    internal class AmbientServerPostTimeline : ServerSyncBase
    {
        public AmbientServerPostTimeline()
        {
            API = "/ciel/ambient/v1/timeline";
            Method = ServerDefine.APIMethod.POST;
            Param = null;
        }

        public override bool ParseData(JObject jo)
        {
            string stat = jo["rsp"]?["stat"]?.ToString();
            ArtLog.I($"rsp status : {stat}");
            return true;
        }
    }
}
