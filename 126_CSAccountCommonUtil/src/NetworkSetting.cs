/*
 * Keeps a cached NetworkStatus for the device and works out why it is offline for an error popup.
 * Init computes the status from ConnectionManager's current connection. It then subscribes
 * connection and Wi-Fi events that recompute the status, and starts a 30-second timer that
 * re-subscribes the asynchronous online check. The online result is kept in flagOnline and passed
 * into every recomputation. ManualCheckNetwork runs one extra online check and calls its callback
 * when the result arrives, while GetTypeForOffLine combines the gateway check with the cached
 * status to pick a popup type.
 */
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Network.TVConnection;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.TV.System;

namespace CSAccount.Common_Util
{
    public class NetworkSetting
    {
        /// <summary>
        /// The one shared object, reached through Instance; status holds default(NetworkStatus)
        /// until Init runs.
        /// </summary>
        private static readonly NetworkSetting instance = new NetworkSetting();

        private NetworkStatus status;
        /// <summary>
        /// Starts true, so the first status Init computes reports connected states rather than
        /// NoAccess ones until an online check says otherwise.
        /// </summary>
        private bool flagOnline = true;
        /// <summary>
        /// Kept as a field so Dispose can stop it; stays null if Init never reached its creation.
        /// </summary>
        private Tizen.NUI.Timer tipsTimer = null;
        /// <summary>
        /// Callback for the single pending manual check. A second ManualCheckNetwork before the
        /// result arrives replaces it, and it is cleared after being invoked.
        /// </summary>
        private Action networkCheckCB;

        public NetworkStatus NetworkState
        {
            get
            {
                return status;
            }
        }

        /// <summary>
        /// Queried from the profile API on every read, never cached; stays false if the call does
        /// not set the ref argument.
        /// </summary>
        public static bool GatewayState
        {
            get
            {
                bool gatewayState = false;
                NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref gatewayState);
                return gatewayState;
            }
        }

        public static NetworkSetting Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Returns None when a default gateway exists and the cached status is not a disconnected
        /// one; otherwise it classifies the cause. For example, status WifiNoAccess with a gateway
        /// still makes IsNetWorkDisconnect true and leads to classification. Any exception is
        /// logged and also yields None.
        /// </summary>
        public NetworkStatusForErrorPopup GetTypeForOffLine()
        {
            SSOLogger.Start();
            try
            {
                NetworkStatusForErrorPopup type = NetworkStatusForErrorPopup.None;
                if (!GatewayState || IsNetWorkDisconnect())
                {
                    VerifyNetworkErrorTypeForOffline(ref type);
                    SSOLogger.Err("type is : " + type.ToString());
                    return type;
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }
            return NetworkStatusForErrorPopup.None;
        }

        /// <summary>
        /// Wireless with saved configurations and Wi-Fi on gives Disconnected; Wireless with saved
        /// configurations and Wi-Fi off gives WifiNotEnabled; Wireless with no saved configurations
        /// gives NetworkUnabled. Any other network type, including an empty one, gives
        /// Disconnected.
        /// </summary>
        private static void VerifyNetworkErrorTypeForOffline(ref NetworkStatusForErrorPopup type)
        {
            SSOLogger.Start();
            string networkType = string.Empty;
            // Called by type and method name through reflection; a null or non-string result
            // leaves networkType empty, which falls to the Disconnected branch.
            string getNetworkType = SSOUtil.ReflectMethodInvoke("Tizen.TV.Network.TVConnection", "Tizen.TV.Network.TVConnection.NetworkAPIs", "GetNetworkType", null, null) as string;
            if (getNetworkType != null)
            {
                networkType = getNetworkType;
            }
            SSOLogger.Err("networkType: " + networkType);

            if (!string.IsNullOrEmpty(networkType) && networkType.Equals("Wireless"))
            {
                if (IsExistWifiSetupInfo())
                {
                    if (IsWifiSettingValueOn())
                    {
                        SSOLogger.Err("Network Type is : " + NetworkStatusForErrorPopup.Disconnected.ToString());
                        type = NetworkStatusForErrorPopup.Disconnected;
                    }
                    else
                    {
                        SSOLogger.Err("Network Type is : " + NetworkStatusForErrorPopup.WifiNotEnabled.ToString());
                        type = NetworkStatusForErrorPopup.WifiNotEnabled;
                    }
                }
                else
                {
                    SSOLogger.Err("Network Type is : " + NetworkStatusForErrorPopup.NetworkUnabled.ToString());
                    type = NetworkStatusForErrorPopup.NetworkUnabled;
                }
            }
            else
            {
                SSOLogger.Err("Network Type is : " + NetworkStatusForErrorPopup.Disconnected.ToString());
                type = NetworkStatusForErrorPopup.Disconnected;
            }
        }

        /// <summary>
        /// True when at least one saved Wi-Fi configuration exists; the list is enumerated once for
        /// the logged count and again for Any.
        /// </summary>
        private static bool IsExistWifiSetupInfo()
        {
            SSOLogger.Start();
            var wifiConfigList = WiFiManager.GetWiFiConfigurations();
            SSOLogger.Info("wifiCount: " + wifiConfigList.Count().ToString());

            return wifiConfigList.Any();
        }
        /// <summary>
        /// Reads the Wi-Fi switch by reflection and expects the result in the first slot of the
        /// argument array. Only exactly 1 counts as on; if that slot does not hold an int,
        /// wifiEnabled stays 0 and Wi-Fi counts as off.
        /// </summary>
        private static bool IsWifiSettingValueOn()
        {
            SSOLogger.Start();
            int wifiEnabled = 0;
            object[] wifiArgs = new object[] { wifiEnabled };
            SSOUtil.ReflectMethodInvoke("Tizen.TV.Network.TVConnection", "Tizen.TV.Network.TVConnection.WifiAPIs", "GetWifiState", null, wifiArgs);
            if (wifiArgs[0] is int wifiValue)
            {
                wifiEnabled = wifiValue;
            }
            SSOLogger.Info("wifiEnabled: " + wifiEnabled.ToString());
            return wifiEnabled == 1 ? true : false;
        }

        /// <summary>
        /// Works only on the cached status, so it is as fresh as the last event or online check.
        /// Checking and the connected statuses return false.
        /// </summary>
        public bool IsNetWorkDisconnect()
        {
            SSOLogger.Info($"IsNetWorkDisconnect : {status}");
            return status == NetworkStatus.Disconnected ||
                status == NetworkStatus.WireConnectedNoAccess ||
                status == NetworkStatus.WifiNoSignal ||
                status == NetworkStatus.WifiNoAccess;
        }

        /// <summary>
        /// Connected and online gives WireConnected; connected but offline gives
        /// WireConnectedNoAccess; any other connection state gives Disconnected.
        /// </summary>
        private static NetworkStatus EthernetStatus(ConnectionState connectionState, bool flagOnline)
        {
            SSOLogger.Start();
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                {
                    return NetworkStatus.WireConnected;
                }
                else
                {
                    return NetworkStatus.WireConnectedNoAccess;
                }
            }
            else
            {
                return NetworkStatus.Disconnected;
            }
        }

        /// <summary>
        /// Same shape as the Ethernet mapping. Connected but offline yields WireConnectedNoAccess,
        /// which IsNetWorkDisconnect counts as disconnected.
        /// </summary>
        private static NetworkStatus CellularStatus(ConnectionState connectionState, bool flagOnline)
        {
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                {
                    return NetworkStatus.CellularConnected;
                }
                else
                {
                    return NetworkStatus.WireConnectedNoAccess;
                }
            }
            else
            {
                return NetworkStatus.Disconnected;
            }
        }

        /// <summary>
        /// Ignores the ConnectionManager state and asks WiFiManager directly. No connected AP, a
        /// Disconnected Wi-Fi state, or any exception all give WifiNoSignal; otherwise the signal
        /// level decides. The using block disposes the AP handle on every path.
        /// </summary>
        private static NetworkStatus WiFiStatus(bool flagOnline)
        {
            try
            {
                using (var ap = WiFiManager.GetConnectedAP())
                {
                    if (ap == null)
                    {
                        SSOLogger.Info("GetConnectedAP can be null, means Disconnected");
                        return NetworkStatus.WifiNoSignal;
                    }

                    SSOLogger.Info("ConnectionState: " + WiFiManager.ConnectionState.ToString() + " /level: " + ap.NetworkInformation.Rssi.ToString());
                    if (WiFiManager.ConnectionState == WiFiConnectionState.Disconnected)
                    {
                        return NetworkStatus.WifiNoSignal;
                    }
                    return WiFiLevel(ap.NetworkInformation.RssiLevel, flagOnline);
                }
            }
            catch (InvalidOperationException e)
            {
                SSOLogger.Info("InvalidOperationException means no signal: " + e.Message);
                return NetworkStatus.WifiNoSignal;
            }
            catch (NotSupportedException e)
            {
                SSOLogger.Info("System Not Supported: " + e.Message);
                return NetworkStatus.WifiNoSignal;
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.GetType() + e.Message);
                return NetworkStatus.WifiNoSignal;
            }
        }

        /// <summary>
        /// Level0 and online gives WifiVeryWeakConnected, and Level1 to Level4 online give
        /// WifiConnected. Offline gives WifiNoAccess at any level. An unlisted level throws, and
        /// WiFiStatus catches that and returns WifiNoSignal.
        /// </summary>
        private static NetworkStatus WiFiLevel(WiFiRssiLevel rssiLevel, bool flagOnline)
        {
            SSOLogger.Info($"WiFiRssiLevel: {rssiLevel} ,/FlagOnline: {flagOnline}");
            switch (rssiLevel)
            {
                case WiFiRssiLevel.Level0:
                    if (flagOnline)
                    {
                        return NetworkStatus.WifiVeryWeakConnected;
                    }
                    return NetworkStatus.WifiNoAccess;
                case WiFiRssiLevel.Level1:
                case WiFiRssiLevel.Level2:
                case WiFiRssiLevel.Level3:
                case WiFiRssiLevel.Level4:
                    if (flagOnline)
                    {
                        return NetworkStatus.WifiConnected;
                    }
                    return NetworkStatus.WifiNoAccess;
                default:
                    throw new System.Exception($"Invalid  RssiLevel: {rssiLevel}");
            }
        }

        /// <summary>
        /// If there is no current connection, or reading it throws, type and state both stay
        /// Disconnected and the result is Disconnected. Ethernet, Cellular and WiFi are delegated
        /// to their mappers, and any other type gives Checking.
        /// </summary>
        private static NetworkStatus CurrentNetworkStatus(bool flagOnline)
        {
            SSOLogger.Info($"CurrentNetworkStatus {flagOnline}");
            ConnectionType connectionType = ConnectionType.Disconnected;
            ConnectionState connectionState = ConnectionState.Disconnected;
            try
            {
                ConnectionItem ci = ConnectionManager.CurrentConnection;
                if (ci != null)
                {
                    connectionType = ci.Type;
                    connectionState = ci.State;
                    SSOLogger.Info($"connectionType: {connectionType}, connectionState: {connectionState}");
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.GetType() + " " + e.Message);
            }

            switch (connectionType)
            {
                case ConnectionType.Ethernet:
                    return EthernetStatus(connectionState, flagOnline);
                case ConnectionType.Cellular:
                    return CellularStatus(connectionState, flagOnline);
                case ConnectionType.WiFi:
                    return WiFiStatus(flagOnline);
                case ConnectionType.Disconnected:
                    flagOnline = false;
                    return NetworkStatus.Disconnected;
                default:
                    return NetworkStatus.Checking;
            }

        }
        /// <summary>
        /// Removing before adding keeps at most one subscription of the handler, so repeated timer
        /// ticks and connection events do not stack duplicate calls.
        /// </summary>
        private void StartOnlineAsyncCheck(EventHandler<IsOnlineAsyncStateChangedEventArgs> eventHandler)
        {
            SSOLogger.Start();
            try
            {
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= eventHandler;
                NetworkAPIs.IsOnlineAsyncStateEventArgs += eventHandler;
            }
            catch (Exception e)
            {
                SSOLogger.Err($"{e} : {e.Message}");
            }
        }

        /// <summary>
        /// Computes the status before subscribing, so NetworkState is valid even if a subscription
        /// throws. An exception partway through leaves the earlier handlers registered and the
        /// timer possibly not created.
        /// </summary>
        public void Init()
        {
            SSOLogger.Start();
            status = CurrentNetworkStatus(flagOnline);
            SSOLogger.Info($"status : {status}");
            try
            {
                ConnectionManager.ConnectionTypeChanged += OnConnectionChangedCallback;
                ConnectionManager.EthernetCableStateChanged += OnConnectionChangedCallback;
                ConnectionManager.IPAddressChanged += OnConnectionChangedCallback;
                ConnectionManager.ProxyAddressChanged += OnConnectionChangedCallback;
                WiFiManager.ConnectionStateChanged += OnConnectionChangedCallback;
                WiFiManager.DeviceStateChanged += OnConnectionChangedCallback;
                WiFiManager.RssiLevelChanged += OnConnectionChangedCallback;
                StartOnlineAsyncCheck(OnGetOnlineState);

                // Interval is in milliseconds; returning true from Tick keeps the timer repeating
                // every 30 seconds.
                tipsTimer = new Tizen.NUI.Timer(30000);
                tipsTimer.Tick += (object o, Tizen.NUI.Timer.TickEventArgs ev) =>
                {
                    SSOLogger.Info("Start timer");
                    StartOnlineAsyncCheck(OnGetOnlineState);
                    return true;
                };
                tipsTimer.Start();
            }
            catch (NotSupportedException e)
            {
                SSOLogger.Info("System Not Supported: " + e.Message);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.GetType() + e.Message);
            }
        }

        /// <summary>
        /// Removes the same connection and Wi-Fi handlers Init added and stops the timer if it
        /// exists.
        /// </summary>
        public void Dispose()
        {
            SSOLogger.Info("UnregisterUpdateHandler start");
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnConnectionChangedCallback;
                ConnectionManager.EthernetCableStateChanged -= OnConnectionChangedCallback;
                ConnectionManager.IPAddressChanged -= OnConnectionChangedCallback;
                ConnectionManager.ProxyAddressChanged -= OnConnectionChangedCallback;
                WiFiManager.ConnectionStateChanged -= OnConnectionChangedCallback;
                WiFiManager.DeviceStateChanged -= OnConnectionChangedCallback;
                WiFiManager.RssiLevelChanged -= OnConnectionChangedCallback;
                tipsTimer?.Stop();
            }

            catch (NotSupportedException e)
            {
                SSOLogger.Info("System Not Supported: " + e.Message);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.GetType() + e.Message);
            }
        }

        /// <summary>
        /// Recomputes with the last known flagOnline. When the new connection is Connected, it
        /// re-subscribes the online handler so a fresh online result can update flagOnline.
        /// </summary>
        private void OnConnectionChangedCallback(object sender, EventArgs e)
        {
            SSOLogger.Info($"OnConnectionChangedCallback start {e.GetType()} flagOnline: {flagOnline}");
            status = CurrentNetworkStatus(flagOnline);
            SSOLogger.Info($"status : {status}");

            if (ConnectionManager.CurrentConnection?.State == ConnectionState.Connected)
            {
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
                NetworkAPIs.IsOnlineAsyncStateEventArgs += OnGetOnlineState;
            }
        }

        /// <summary>
        /// Recomputes only when the online flag flips, so repeated identical results leave status
        /// alone. For example, with flagOnline true, an offline result on Wi-Fi at Level3 sets the
        /// flag false and the status becomes WifiNoAccess.
        /// </summary>
        private void OnGetOnlineState(object sender, IsOnlineAsyncStateChangedEventArgs e)
        {
            bool newState = e.Result == NetworkResult.Online;

            SSOLogger.Info($"{Application.Current?.ApplicationInfo?.ApplicationId}: OnGetOnlinState: {e.Result}, 0 is online");

            if (flagOnline != newState)
            {
                flagOnline = newState;
                status = CurrentNetworkStatus(flagOnline);
                SSOLogger.Info($"status : {status}");
            }
        }

        /// <summary>
        /// Applies the same update as OnGetOnlineState, then unsubscribes itself so it handles just
        /// one result. The stored callback runs whether or not the state changed.
        /// </summary>
        private void OnManualGetOnlineState(object sender, IsOnlineAsyncStateChangedEventArgs e)
        {
            bool newState = e.Result == NetworkResult.Online;

            SSOLogger.Info($"OnManualGetOnlineState: {e.Result}, 0 is online");

            if (flagOnline != newState)
            {
                flagOnline = newState;
                status = CurrentNetworkStatus(flagOnline);
                SSOLogger.Info($"status : {status}");
            }

            NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnManualGetOnlineState;
            networkCheckCB?.Invoke();
            networkCheckCB = null;
        }

        /// <summary>
        /// The callback runs from OnManualGetOnlineState when the next online-state event arrives,
        /// not synchronously.
        /// </summary>
        public void ManualCheckNetwork(Action cb)
        {
            SSOLogger.Start();
            networkCheckCB = cb;
            StartOnlineAsyncCheck(OnManualGetOnlineState);
        }
    }
}
