/*
 * Reports whether the default gateway is reachable and logs gateway-state changes.
 * IsNetworkConnected asks the network profile API to fill a flag passed by reference. Once
 * SetNetworkChangedCallback attaches the change callback, each change re-runs that check and logs
 * a disconnect, until UnsetNetworkChangedCallback detaches it.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Network.TVConnection;


namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class NetworkUtil
    {
        

        public static bool IsNetworkConnected()
        {
            // Starts false, so false is returned unless the API call sets the flag.
            bool connected = false;

            NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref connected);

            FSLogger.Info(string.Format("IsNetworkConnected : {0}", connected));

            return connected;
        }
        static void GatewayStateChangedCallback(object sender, ConnProfileCheckGatewayStateChangedEventArgs e)
        {
            FSLogger.Info("GatewayStateChangedCallback :" + e.Result.ToString());

            // Only logs the disconnect; no state is stored and no event is raised.
            if (IsNetworkConnected() == false)
            {
                FSLogger.Info("GatewayStateChangedCallback : DisConnected Network");
            }
        }

        public static void SetNetworkChangedCallback()
        {
            NetworkProfileAPIs.ConnProfileCheckGatewayStateEventArgs +=  GatewayStateChangedCallback;
        }

        public static void UnsetNetworkChangedCallback()
        {
            NetworkProfileAPIs.ConnProfileCheckGatewayStateEventArgs -= GatewayStateChangedCallback;
        }
    }
}
