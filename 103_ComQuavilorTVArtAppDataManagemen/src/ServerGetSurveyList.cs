/*
 * Builds a survey list request from the default parameters plus the year; ParseData only logs the
 * raw response and always returns true.
 */
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetSurveyList : ServerSyncBase
    {
        public string UpdateDate { get; set; }

        public ServerGetSurveyList()
        {
            API = ServerDefine.APIName.ServeyList;
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());
        }

        public override bool ParseData(JObject jo)
        {
            ArtLog.I("RawData: " + RawData);
            return true;
        }
    }
}
