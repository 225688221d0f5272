/*
 * Fetches the user's subscription state and extracts the auto free trial fields into a JSON
 * string. SubscriptionUserData maps the RSP object's keys, including the subscription list and the
 * trial flags, and keeps them all as strings. The request sends the device unique ID as its header
 * and the default parameters plus the year. It adds the app service client ID when true is passed
 * for SSO login. ParseData deserializes RSP, builds an AutoFreeTrialInfo from four of its fields
 * and serializes that object into AutoFreeTrialInfo.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class SubscriptionUserData
    {
        [JsonProperty("subscription")]
        public List<SubscriptionUser> SubscriptionUserList { get; set; }

        [JsonProperty("isSubscribed")]
        public string IsSubscribed { get; set; }

        [JsonProperty("free_trial_available")]
        public string FreeTrialAvailable { get; set; }

        [JsonProperty("auto_free_trial_current_status")]
        public string IsAutoFreeTrial { get; set; }

        [JsonProperty("auto_free_trial_available")]
        public string AutoFreeTrialAvailable { get; set; }

        [JsonProperty("auto_free_trial_start")]
        public string AutoFreeTrialStart { get; set; }

        [JsonProperty("auto_free_trial_end")]
        public string AutoFreeTrialEnd { get; set; }

        [JsonProperty("update_dt")]
        public string UpdateDate { get; set; }

        [JsonProperty("Count")]
        public string Count { get; set; }

        /// <summary>
        /// Leaves out the subscription list and Count; ParseData logs each user separately.
        /// </summary>
        public override string ToString()
        {
            return "IsSubscribed(" + IsSubscribed + ")," +
                "FreeTrialAvailable(" + FreeTrialAvailable + ")," +
                "IsAutoFreeTrial(" + IsAutoFreeTrial + ")," +
                "AutoFreeTrialAvailable(" + AutoFreeTrialAvailable + ")," +
                "AutoFreeTrialStart(" + AutoFreeTrialStart + ")," +
                "AutoFreeTrialEnd(" + AutoFreeTrialEnd + ")," +
                "UpdateDate(" + UpdateDate + ")";
        }
    }

    class ServerGetSubscriptionUserList : ServerSyncBase
    {
        /// <summary>
        /// Starts as an empty instance and is replaced wholesale by ParseData, so it becomes null
        /// only when deserialization yields null and the parse fails.
        /// </summary>
        public SubscriptionUserData SubscriptionUserData { get; set; }
        /// <summary>
        /// Holds the serialized AutoFreeTrialInfo and is set only after the response deserializes
        /// to a non-null object.
        /// </summary>
        public string AutoFreeTrialInfo { get; set; }

        public ServerGetSubscriptionUserList(bool isSSOLoginStatus)
        {
            SubscriptionUserData = new SubscriptionUserData();

            API = ServerDefine.APIName.SubscriptionUserList;
            Header = GetDeviceUniqueID();
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());

            if (isSSOLoginStatus)
            {
                ClientID = ServerDefine.AppServiceID;
            }
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                string rsp = jo[ServerDefine.DataKey.RSP]?.ToString();
                ArtLog.E(rsp);

                SubscriptionUserData = JsonConvert.DeserializeObject<SubscriptionUserData>(rsp);

                if (SubscriptionUserData == null)
                {
                    ArtLog.E("SubscriptionUserData is null");
                    return false;
                }

                // The values are copied as strings, so a key absent from the response becomes a
                // null property here.
                AutoFreeTrialInfo info = new AutoFreeTrialInfo()
                {
                    IsAutoFreeTrialString = SubscriptionUserData.IsAutoFreeTrial,
                    AutoFreeTrialAvailable = SubscriptionUserData.AutoFreeTrialAvailable,
                    StartTime = SubscriptionUserData.AutoFreeTrialStart,
                    EndTime = SubscriptionUserData.AutoFreeTrialEnd
                };

                AutoFreeTrialInfo = JsonConvert.SerializeObject(info);
                ArtLog.E(AutoFreeTrialInfo ?? "");

                if (SubscriptionUserData != null)
                {
                    ArtLog.E($"{SubscriptionUserData}");

                    // A response without a subscription key leaves this list null and the foreach
                    // throws. AutoFreeTrialInfo is already set at that point, yet the parse
                    // returns false.
                    foreach (SubscriptionUser user in SubscriptionUserData.SubscriptionUserList)
                    {
                        ArtLog.E($"{user}");
                    }
                }
            }
            catch (Exception exception)
            {
                ArtLog.E(exception.ToString());
                return false;
            }

            return true;
        }
    }
}
