/*
 * Requests the home-screen dynamic thumbnails for a member type and display resolution. The reply
 * is kept in three forms: the RSP version, the RSP subtree as JSON text, and that text
 * deserialized into HomeDynamicThumbnailRSP. ParseData counts the reply as valid only when the
 * RSP's thumbnail-info field is a JSON array.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class ServerGetDynamicThumbnail : ServerSyncBase
    {
        public HomeDynamicThumbnailRSP Response { get; set; }
        public string Version { get; set; } = string.Empty;
        public string ResponseRawString { get; set; } = string.Empty;
        public string MemberType { get; set; } = string.Empty;

        public ServerGetDynamicThumbnail(string memberType, bool isSupportArtStore, string version)
        {
            this.MemberType = memberType;
            API = ServerDefine.APIName.HomescreenDynamicThumbnail;
            Header = GetDeviceUniqueID();
            Param = GetDefaultParam();

            var resolutionType = PanelInfo.CurrentResolution.ToString();
            Param.Add(ServerDefine.ParameterKey.ResolutionType, resolutionType);
            Param.Add(ServerDefine.ParameterKey.MemberType, MemberType);
            string supportCountry = isSupportArtStore ? "Y" : "N";
            Param.Add(ServerDefine.ParameterKey.SupportCountry, supportCountry);

            // A null or empty version is sent as the literal text "null", so the version key is
            // present on every request.
            Param.Add(ServerDefine.ParameterKey.Version, string.IsNullOrEmpty(version) ? "null" : version);

            // The client ID is attached only while SSO reports a logged-in state.
            if (SSOControl.Instance.IsSSOLoginStatus())
            {
                ClientID = ServerDefine.AppServiceID;
            }
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                // A missing RSP makes this indexer chain throw, and the catch returns false.
                Version = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.DynamicThumbnail.Version]?.ToString();
                ResponseRawString = jo[ServerDefine.DataKey.RSP]?.ToString();
                ArtLog.E(Version + " : " + ResponseRawString);
                // Version, ResponseRawString and Response are assigned before the array check. A
                // reply that then fails the check still leaves them populated.
                Response = JsonConvert.DeserializeObject<HomeDynamicThumbnailRSP>(ResponseRawString);

                if (jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.DynamicThumbnail.ThumbnailInfo] is JArray)
                {
                    return true;
                }
                else
                {
                    // Routed through the catch below so this case is logged and returns false like
                    // any other parse error.
                    throw new Exception("Dynamic thumbnail is null");
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
        }
    }
}
