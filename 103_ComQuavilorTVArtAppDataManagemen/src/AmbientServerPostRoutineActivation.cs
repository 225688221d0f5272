/*
 * Posts the list of activated routine IDs to the activation endpoint for this device, identified
 * by its DUID as "platformid" together with "mode". The routine IDs are sent as a JSON body, and
 * the reply's stat is only logged.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Network.Curl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class AmbientServerPostRoutineActivation : ServerSyncBase
    {
        public AmbientServerPostRoutineActivation(List<string> activatedRoutineIDs)
        {
            API = "/ciel/ambient/v1/config/routine/activation";
            Method = ServerDefine.APIMethod.POST;

            ClientID = "YOUR_CLIENT_ID";

            CurlManager.GetDUIDValue(out _, out StringBuilder platformID);
            Param = new Dictionary<string, string> {
                    { "platformid", platformID.ToString() },
                    { "mode", GetAmbientServerConfigString() },
                };

            // A null or empty list leaves jarr null, so the body becomes {"routine_ids":null}. It
            // is never an empty array.
            JArray jarr = null;
            if (activatedRoutineIDs?.Count > 0)
            {
                jarr = new JArray();
                foreach (var routineID in activatedRoutineIDs)
                {
                    jarr.Add(routineID);
                }
            }

            JObject body = new JObject(new JProperty("routine_ids", jarr));
            Body = JsonConvert.SerializeObject(body);
            ArtLog.E("Body : " + Body);
        }

        /// <summary>
        /// It returns true whatever the stat is, and the null-conditional lookups let a reply
        /// without rsp or stat just log an empty status.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            string stat = jo["rsp"]?["stat"]?.ToString();
            ArtLog.I($"rsp status : {stat}");
            return true;
        }
    }
}
