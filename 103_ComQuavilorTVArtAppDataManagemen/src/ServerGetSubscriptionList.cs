/*
 * Fetches the subscription plan list for the current year. ParseData reads the update date,
 * description and count from the RSP object. It then deserializes each element of the subscription
 * array into a Subscription and appends the non-null ones to SubscriptionList. A failure partway
 * through leaves the items added so far in the list, while the method returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetSubscriptionList : ServerSyncBase
    {
        public List<Subscription> SubscriptionList { get; set; } = new List<Subscription>();
        public string UpdateDate { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;

        public ServerGetSubscriptionList()
        {
            API = ServerDefine.APIName.SubscriptionList;
            Param = GetDefaultParam();
            Param.Add(ServerDefine.ParameterKey.Year, GetYear());
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.E("ParseData : " + RawData + " ");
                UpdateDate = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.SubscriptionList.UpdateDate]?.ToString();
                Description = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.SubscriptionList.Description]?.ToString();
                string count = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.SubscriptionList.Count]?.ToString();

                ArtLog.I("UpdateDate(" + UpdateDate + "), Description(" + Description + "), count(" + count + ")");

                // A missing subscription key gives a null cast, and a foreach over null throws,
                // which fails the parse; an empty array yields an empty list and success.
                foreach (var temp in (JArray)jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.SubscriptionList.Subscription])
                {
                    string ss = temp?.ToString();
                    ArtLog.E(ss);
                    // Elements that deserialize to null are skipped rather than failing the whole
                    // parse.
                    Subscription info = JsonConvert.DeserializeObject<Subscription>(ss);
                    if (info != null)
                    {
                        ArtLog.E(" " + info.ID + " , " + info.Title + " , " + info.Duration + " , " + info.PlanTitle + ", " + info.Benefits + ", " + info.Disclaimer + ", O:" + info.OriginalDisplayPrice + ", " + info.Price + ", " + info.PlanTitle + ", " + info.Benefits + ", " + info.Disclaimer + ", " + info.DisplayOrder + "," + info.IsSupportedProduct);
                        SubscriptionList.Add(info);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            ArtLog.I("ubscriptionList size:" + SubscriptionList.Count.ToString());

            return true;
        }
    }
}
