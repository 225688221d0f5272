/*
 * Requests the last update date of the user's account data, using the app service client ID and no
 * parameters, and stores the RSP update date string in UpdateDate.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetUserAccountUpdate : ServerSyncBase
    {
        public string UpdateDate { get; set; }

        public ServerGetUserAccountUpdate()
        {
            API = ServerDefine.APIName.UserAccountUpdate;
            ClientID = ServerDefine.AppServiceID;
            Param = null;
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.I(API + ", " + RawData);
                // A missing RSP object throws and fails the parse; a missing key just leaves
                // UpdateDate null.
                UpdateDate = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.UserAccountUpdate.UpdateDate]?.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }
    }
}
