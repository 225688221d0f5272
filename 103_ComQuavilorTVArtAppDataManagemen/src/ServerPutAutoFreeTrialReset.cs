/*
 * Prepares a PUT request that resets the device's automatic free trial and parses the server reply
 * into an AutoFreeTrialResetResponse. The constructor fills the request fields inherited from
 * ServerSyncBase, and ParseData is then given the reply JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPutAutoFreeTrialReset : ServerSyncBase
    {
        public AutoFreeTrialResetResponse Response { get; set; }
        public ServerPutAutoFreeTrialReset()
        {
            API = ServerDefine.APIName.DeviceSubscriptionAutoFreeTrialReset;
            ArtLog.I.Invoke("API: " + API);

            Header = GetDeviceUniqueID();
            Header.Add(ServerDefine.ParameterKey.ContentLength, ServerDefine.ZeroLength);
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());
            Method = ServerDefine.APIMethod.PUT;
            // The app service client ID is attached only while an SSO login is active; otherwise
            // ClientID is left as the base class has it.
            if (SSOControl.Instance.IsSSOLoginStatus())
            {
                ClientID = ServerDefine.AppServiceID;
            }
        }

        /// <summary>
        /// Returns false in three cases: the RSP key is missing (the indexer yields null and
        /// ToString throws into the catch), deserialization throws, or deserialization yields null.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            try
            {
                string response = jo[ServerDefine.DataKey.RSP].ToString();
                ArtLog.E.Invoke(API + ", " + response);

                Response = JsonConvert.DeserializeObject<AutoFreeTrialResetResponse>(response);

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
    }
}
