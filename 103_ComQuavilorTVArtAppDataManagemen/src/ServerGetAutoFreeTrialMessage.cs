/*
 * Requests the auto free trial message list and turns the response into ServerAutoFreeTrialMessage
 * objects. The constructor sets the v5 message path, a device ID header and the default parameters
 * plus a version, and adds a client ID only under SSO login. ParseData reads rsp.version and maps
 * each rsp.message_info entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetAutoFreeTrialMessage : ServerSyncBase
    {
        public List<ServerAutoFreeTrialMessage> MessageList { get; set; }

        public string Version { get; set; } = string.Empty;

        public ServerGetAutoFreeTrialMessage(string version)
        {
            this.API = ServerDefine.APIName.DeviceAutoFreeTrialMessage;
            this.Header = GetDeviceUniqueID();
            this.Param = GetDefaultParam();
            // ClientID is set only during an SSO login; otherwise this constructor leaves it as it
            // is.
            if (SSOControl.Instance.IsSSOLoginStatus())
            {
                this.ClientID = ServerDefine.AppServiceID;
            }
            this.Param.Add(ServerDefine.ParameterKey.Version, string.IsNullOrEmpty(version) ? ServerDefine.DefaultVersion : version);
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                // The list is created fresh on each call, so after ParseData MessageList is never
                // null, even after a failure.
                MessageList = new List<ServerAutoFreeTrialMessage>();
                // If rsp is missing, this is logged, yet ParseData still returns true with an
                // empty list and Version unchanged.
                if (jo[ServerDefine.DataKey.RSP] != null)
                {
                    Version = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.AutoFreeTrialMessage.Version]?.ToString();
                    // A missing message_info leaves tokenList null and makes the foreach throw,
                    // while a non-array value fails the cast; either way ParseData returns false.
                    var tokenList = (JArray)jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.AutoFreeTrialMessage.MessageInfo];
                    ArtLog.I("Message version :" + Version);
                    foreach (var token in tokenList)
                    {
                        var item = token.ToObject<ServerAutoFreeTrialMessage>();
                        item.RawData = token;
                        ArtLog.E(item.ToString());
                        MessageList.Add(item);
                    }
                }
                else
                {
                    ArtLog.E("RSP value is null");
                }

            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }
    }
}
