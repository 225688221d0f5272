/*
 * Prepares a PUT request that submits the selected options of one survey, along with country,
 * model and year. The JSON body is sent with the app service client ID.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPutSurvey : ServerSyncBase
    {
        public ServerPutSurvey(string surveyID, List<string> optionIDList)
        {
            API = ServerDefine.APIName.UserSurvey;
            ArtLog.I.Invoke("API: " + API);

            Param = null;

            // Each option ID becomes its own object: for example, ["a","b"] gives [{<OptionID
            // key>:"a"},{<OptionID key>:"b"}]. An empty list sends an empty array, and a null list
            // makes the constructor throw.
            var options = new JArray();
            foreach (var optionID in optionIDList)
            {
                var item = new JObject { [ServerDefine.DataKey.UserServey.OptionID] = optionID };
                options.Add(item);
            }

            var body = new SurveyBody()
            {
                s_id = surveyID,
                options = options,
                country = VconfKeyUtil.GetCountryCode(),
                model_id = VconfKeyUtil.GetModelID(),
                year = GetYear()
            };

            Method = ServerDefine.APIMethod.PUT;
            Body = JsonConvert.SerializeObject(body);
            ClientID = ServerDefine.AppServiceID;

            ArtLog.I.Invoke("Body " + Body);
        }

        /// <summary>
        /// Logs the raw reply and returns true without checking it.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            ArtLog.I.Invoke("rsp status ok " + RawData + ", API: " + API + ", Body: " + Body);

            return true;
        }

        private class SurveyBody
        {
            public string s_id { get; set; }
            public JArray options { get; set; }
            public string country { get; set; }
            public string model_id { get; set; }
            public string year { get; set; }
        }
    }
}
