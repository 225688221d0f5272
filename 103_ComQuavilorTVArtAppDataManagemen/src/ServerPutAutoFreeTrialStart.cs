/*
 * Prepares a PUT request that starts the device's automatic free trial and parses the reply into
 * the nested AutoFreeTrialStartResponse. It sends the same device ID header, zero content length,
 * default parameters and year as the reset request, but it attaches the app service client ID
 * whatever the login state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPutAutoFreeTrialStart : ServerSyncBase
    {
        public AutoFreeTrialStartResponse Response { get; set; }
        public ServerPutAutoFreeTrialStart()
        {
            API = ServerDefine.APIName.DeviceSubscriptionAutoFreeTrialStart;
            ArtLog.I.Invoke("API: " + API);

            Header = GetDeviceUniqueID();
            // The request carries no body, so the content length header is set to the zero-length
            // value.
            Header.Add(ServerDefine.ParameterKey.ContentLength, ServerDefine.ZeroLength);
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());
            Method = ServerDefine.APIMethod.PUT;
            ClientID = ServerDefine.AppServiceID;
        }

        /// <summary>
        /// Succeeds only when the RSP entry exists and deserializes to a non-null object; a missing
        /// key throws into the catch and returns false.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            try
            {
                string response = jo[ServerDefine.DataKey.RSP].ToString();
                ArtLog.E.Invoke(API + ", " + response);

                Response = JsonConvert.DeserializeObject<AutoFreeTrialStartResponse>(response);

                if (Response == null)
                {
                    ArtLog.E.Invoke("Response is null");
                    return false;
                }
            }
            catch (Exception ex)
            {
                ArtLog.E.Invoke(ex.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// All reply fields are kept as strings as the server sends them; an absent key leaves its
        /// property null.
        /// </summary>
        internal class AutoFreeTrialStartResponse
        {
            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("result_cd")]
            public string ResultCode { get; set; }

            [JsonProperty("result")]
            public string Result { get; set; }

            [JsonProperty("details")]
            public string Details { get; set; }
        }

    }
}
