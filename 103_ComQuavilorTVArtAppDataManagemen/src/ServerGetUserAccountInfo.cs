/*
 * Fetches the user's account entries using the app service client ID and no parameters. ParseData
 * deserializes each element of the RSP list array into a UserAccountInfo and skips nulls. It adds
 * each entry to UserAccountInfoList and its ID to purchagedContentIDList, and it records the first
 * PageVersion seen for each PageID.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetUserAccountInfo : ServerSyncBase
    {
        public List<UserAccountInfo> UserAccountInfoList { get; set; } = new List<UserAccountInfo>();
        public List<string> purchagedContentIDList { get; set; } = new List<string>();
        public Dictionary<string, string> Page { get; set; } = new Dictionary<string, string>();

        public ServerGetUserAccountInfo()
        {
            API = ServerDefine.APIName.UserAccountInformation;
            ClientID = ServerDefine.AppServiceID;
            Param = null;
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.E(API + ":" + RawData);

                string count = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Count]?.ToString();

                // A missing list key or a value that is not an array throws and fails the parse;
                // entries added before an exception stay in the lists.
                foreach (var temp in (JArray)jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.UserAccountInformaion.List])
                {
                    UserAccountInfo info = JsonConvert.DeserializeObject<UserAccountInfo>(temp.ToString());
                    if (info == null)
                    {
                        ArtLog.E("info is null");
                        continue;
                    }

                    ArtLog.E("info.Index(" + info.Index + "), ID(" + info.ID + "), PageID(" + info.PageID + "), PageVersion(" + info.PageVersion + ")");

                    // A null PageID makes ContainsKey throw, which aborts the loop and makes the
                    // method return false.
                    if (Page.ContainsKey(info.PageID) == false)
                    {
                        Page.Add(info.PageID, info.PageVersion);
                    }

                    UserAccountInfoList.Add(info);
                    purchagedContentIDList.Add(info.ID);
                }

                ArtLog.I("UserAccountInfoList count: " + UserAccountInfoList.Count.ToString());

                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            // Reached only after an exception, since the try block returns true on its own.
            return false;
        }
    }
}
