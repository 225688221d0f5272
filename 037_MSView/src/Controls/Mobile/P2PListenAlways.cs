/*
 * Enable and Disable ask for P2P listening to start or stop by writing a JSON message into a vconf
 * string key. Both go through SetP2PListenVconf, which writes only when the b2b option is
 * supported and always-discoverable mode is off.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using MSView.Common;

namespace MSView.Controls.Mobile
{
    public class P2PListenAlways
    {
        public const string VCONF_P2P_LISTEN_IPC = "memory/menu/network/screenmirroring/ipc";
        static string START_P2P_LISTEN_ALWAYS = @"START_P2P_LISTEN_ALWAYS";
        static string STOP_P2P_LISTEN = @"STOP_P2P_LISTEN";
        static bool? p2pAlwaysDiscoverable = null;

        public static void Enable()
        {
            SetP2PListenVconf(true);
        }

        public static void Disable()
        {
            SetP2PListenVconf(false);
        }

        static void SetP2PListenVconf(bool enable)
        {
            // On devices without the b2b option, nothing is written and the call only logs.
            if (!CommonConfig.IsProductb2bOptionSupport)
            {
                FSLogger.Error("Since it is not a hotel TV, we do not set up p2p.");
                return;
            }

            // When P2P is already always discoverable, there is nothing to switch, so no message
            // is sent.
            if (CommonConfig.IsP2PAlwaysDiscoverable)
            {
                FSLogger.Error("P2P discovering is always listening. do nothing.");
                return;
            }

            // The value written is a serialized object with a single msg field, e.g.
            // {"msg":"STOP_P2P_LISTEN"} when enable is false.
            JObject request = new JObject();
            request.Add("msg", enable ? START_P2P_LISTEN_ALWAYS : STOP_P2P_LISTEN);
            FSLogger.Info("Set vconf(" + VCONF_P2P_LISTEN_IPC + ", " + request.ToString() + ")");
            Vconf.SetString(VCONF_P2P_LISTEN_IPC, JsonConvert.SerializeObject(request));
        }
    }
}
