/*
 * Fetches mediator info for a version and deserializes the whole RSP object into a MediatorInfo.
 * ClientID is set to the app service ID only when SSO login is active at construction; otherwise
 * the base class value stands.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetMediatorInfo : ServerSyncBase
    {
        public MediatorInfo Info { get; set; }
        public string Response { get; set; }

        public ServerGetMediatorInfo(string version)
        {
            API = ServerDefine.APIName.MediatorInfo;
            Param = GetDefaultParam();
            AddParamVersion(version);

            if (SSOControl.Instance.IsSSOLoginStatus())
            {
                ClientID = ServerDefine.AppServiceID;
            }
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.E(RawData ?? "");

                Response = jo[ServerDefine.DataKey.RSP]?.ToString();
                // A missing RSP object and a JSON null both end in failure, either through the
                // null check below or through the catch.
                Info = JsonConvert.DeserializeObject<MediatorInfo>(Response);

                if (Info == null)
                {
                    ArtLog.E("Info is null");
                    return false;
                }

                ArtLog.E(Info.Version + ", " + Info.Title + ", " + Info.Info);
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                return false;
            }

            return true;
        }
    }
}
