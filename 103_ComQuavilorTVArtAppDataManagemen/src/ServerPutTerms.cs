/*
 * Prepares a PUT request that uploads the user's terms agreement, wrapping the caller's JSON
 * object under a "terms" key and sending it with default parameters and year.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPutTerms : ServerSyncBase
    {
        public ServerPutTerms(string disclaimerAgree)
        {
            API = ServerDefine.APIName.Terms;
            ArtLog.I.Invoke("API: " + API);

            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());

            // JObject.Parse throws if disclaimerAgree is not a JSON object, and nothing here
            // catches it, so the constructor fails; valid input such as {"a":1} becomes the body
            // {"terms":{"a":1}}.
            JObject termsJson = JObject.Parse(disclaimerAgree);
            var json = new JObject { ["terms"] = termsJson };

            Method = ServerDefine.APIMethod.PUT;
            Body = JsonConvert.SerializeObject(json);
            ClientID = ServerDefine.AppServiceID;
            ArtLog.I.Invoke("Body " + Body);
        }

        public override bool ParseData(JObject jo)
        {
            ArtLog.I.Invoke("rsp status ok API: " + RawData + ", " + API + ", Body: " + Body);
            return true;
        }
    }
}
