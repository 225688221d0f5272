/*
 * Tracks the device's network connection and turns it into one Status code. FSNetwork is a
 * singleton that caches the connection state and type. The ConnectionTypeChanged event keeps the
 * cache current, and while that registration has not succeeded, every query re-reads
 * ConnectionManager.CurrentConnection and tries to register again. FSNetworkUtil reads the cache,
 * because CACHE_NETWORK is 1, and maps type, state and the caller's flagOnline to a Status: wired
 * and cellular results depend on the state, and Wi-Fi results on the signal level of the connected
 * access point. A forced FlagNetworkConnected call bypasses the cache, reads the platform
 * directly, and writes the result back into the cache.
 */
using Tizen.Applications;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSNetwork : Singleton<FSNetwork>
    {
        /// <summary>
        /// These defaults only remain if the first read of CurrentConnection in the constructor
        /// fails.
        /// </summary>
        ConnectionState state = ConnectionState.Deactivated;
        ConnectionType type = ConnectionType.Disconnected;
        bool networkEventRegistered = false;

        private FSNetwork()
        {
            // Registration is attempted before the first read, so if it fails here
            // GetConnetionStatus tries it once more.
            if (RegisterNetworkEvent())
            {
                networkEventRegistered = true;
            }
            else
            {
                FSLogger.ErrorC("Failed to register ConnectionTypeChanged");
            }
            GetConnetionStatus();
        }

        ~FSNetwork()
        {
            if (networkEventRegistered)
            {
                UnregisterNetworkEvent();
            }
        }

        bool RegisterNetworkEvent()
        {
            bool result = false;
            try
            {
                ConnectionManager.ConnectionTypeChanged += OnConnectionTypeChanged;
                result = true;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
            return result;
        }

        bool UnregisterNetworkEvent()
        {
            bool result = false;
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnConnectionTypeChanged;
                result = true;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
            return result;
        }

        /// <summary>
        /// While unregistered, each call polls the platform and retries registration; once
        /// registered, it returns the values the event handler last wrote.
        /// </summary>
        public ConnectionState State()
        {
            if (!networkEventRegistered)
            {
                GetConnetionStatus();
            }
            FSLogger.DebugC("State:%s1", FSLogger.GetEnumName(state));
            return state;
        }

        public ConnectionType Type()
        {
            if (!networkEventRegistered)
            {
                GetConnetionStatus();
            }
            FSLogger.DebugC("Type:%s1", FSLogger.GetEnumName(type));
            return type;
        }

        /// <summary>
        /// The state is derived from the type alone: any type other than Disconnected counts as
        /// Connected, so Wifi becomes Connected.
        /// </summary>
        public void OnConnectionTypeChanged(object sender, ConnectionTypeEventArgs e)
        {
            type = e.ConnectionType;
            if (e.ConnectionType != ConnectionType.Disconnected)
            {
                state = ConnectionState.Connected;
            }
            else
            {
                state = ConnectionState.Disconnected;
            }
            FSLogger.ErrorC("OnConnectionTypeChanged State:%s1, type:%s2", FSLogger.GetEnumName(state), FSLogger.GetEnumName(type));
        }

        /// <summary>
        /// Lets a forced check overwrite the cache with values read directly from the platform.
        /// </summary>
        internal void UpdateConnectionInfo(ConnectionState state, ConnectionType type)
        {
            this.state = state;
            this.type = type;
        }

        void GetConnetionStatus()
        {
            try
            {
                var connectionInfo = ConnectionManager.CurrentConnection;
                state = connectionInfo.State;
                type = connectionInfo.Type;
                FSLogger.ErrorC("FSNetwork State:%s1, type:%s2", FSLogger.GetEnumName(state), FSLogger.GetEnumName(type));
                // Once this succeeds, later State and Type calls stop polling and rely on the
                // event.
                if (!networkEventRegistered)
                {
                    networkEventRegistered = RegisterNetworkEvent();
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }

    public sealed class FSNetworkUtil
    {
        /// <summary>
        /// A value of 1 selects the cached FSNetwork path; any other value reads ConnectionManager
        /// directly on each call.
        /// </summary>
        internal static readonly int CACHE_NETWORK = 1;
        /// <summary>
        /// Wi-Fi codes rise from weak to strong in two bands: 5 to 9 with access and 11 to 15
        /// without, with 10 for no signal.
        /// </summary>
        public enum Status
        {
            Checking = 0,
            WireConnected = 1,
            WireConnectedNoAccess = 2,
            CellularConnected = 3,
            Disconnected = 4,
            WifiVeryWeakConnected = 5,
            WifiWeakConnected = 6,
            WifiMediumConnected = 7,
            WifiStrongConnected = 8,
            WifiVeryStrongConnected = 9,
            WifiNoSignal = 10,
            WifiVeryWeakNoAccess = 11,
            WifiWeakNoAccess = 12,
            WifiMediumNoAccess = 13,
            WifiStrongNoAccess = 14,
            WifiVeryStrongNoAccess = 15

        }

        /// <summary>
        /// flagOnline comes from the caller and only chooses between a Connected and a NoAccess
        /// variant. If reading fails, the type stays Disconnected and the result is Disconnected.
        /// </summary>
        public static Status CurrentNetworkStatus(bool flagOnline)
        {
            ConnectionType connectionType = ConnectionType.Disconnected;
            ConnectionState connectionState = ConnectionState.Disconnected;

            try
            {
                if (CACHE_NETWORK == 1)
                {
                    connectionType = FSNetwork.GetInstance().Type();
                    connectionState = FSNetwork.GetInstance().State();
                }
                else
                {
                    try
                    {
                        var connectionInfo = ConnectionManager.CurrentConnection;
                        connectionType = connectionInfo.Type;
                        connectionState = connectionInfo.State;
                    }
                    catch (global::System.Exception e)
                    {
                        FSLogger.Error(e);
                    }
                }
                FSLogger.DebugC("CnrrentNetworkStatus flagOnline:%s1, connectionType: %s2, connectionState: %s3", flagOnline?"T":"F",
                    FSLogger.GetEnumName(connectionType), FSLogger.GetEnumName(connectionState));
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            // Ethernet that is Connected with flagOnline false gives WireConnectedNoAccess (2); a
            // type not listed here gives Checking.
            switch (connectionType)
            {
                case ConnectionType.Ethernet:
                    return EthernetStatus(connectionState, flagOnline);
                case ConnectionType.Cellular:
                    return CellularStatus(connectionState, flagOnline);
                case ConnectionType.Wifi:
                    // For Wi-Fi the cached state is ignored, because WiFiStatus queries
                    // WiFiManager itself.
                    return WiFiStatus(flagOnline);
                case ConnectionType.Disconnected:
                    return Status.Disconnected;
                default:
                    return Status.Checking;
            }
        }

        public static bool FlagNetworkConnected()
        {
            return FlagNetworkConnected(false);
        }

        /// <summary>
        /// The parameterless overload passes false, so it reads the cache. force true reads the
        /// platform, refreshes the cache, and returns true only for Connected, and false when the
        /// read throws.
        /// </summary>
        internal static bool FlagNetworkConnected(bool force)
        {
            if (CACHE_NETWORK == 1 && force == false)
                return FSNetwork.GetInstance().State() == ConnectionState.Connected;

            try
            {
                var connectionInfo = ConnectionManager.CurrentConnection;
                FSLogger.ErrorC("connectionState: State:%s1, Type:%s2",
                    FSLogger.GetEnumName(connectionInfo.State), FSLogger.GetEnumName(connectionInfo.Type));
                FSNetwork.GetInstance().UpdateConnectionInfo(connectionInfo.State, connectionInfo.Type);

                if (connectionInfo.State == ConnectionState.Connected)
                    return true;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            return false;
        }

        static Status EthernetStatus(ConnectionState connectionState, bool flagOnline)
        {
            // Any state other than Connected, including Disconnected or Deactivated, gives
            // Disconnected whatever flagOnline is.
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                {
                    return Status.WireConnected;
                }
                else
                {
                    return Status.WireConnectedNoAccess;
                }
            }
            else
            {
                return Status.Disconnected;
            }
        }

        static Status CellularStatus(ConnectionState connectionState, bool flagOnline)     // 3G LTE  모바일 인트넷을 엮어놨음. 
        {
            // Only the Connected state leads to an online or offline code; every other state gives
            // Disconnected.
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                {
                    return Status.CellularConnected;
                }
                else
                {
                    return Status.WireConnectedNoAccess;
                }
            }
            else
            {
                return Status.Disconnected;
            }
        }

        /// <summary>
        /// A missing access point, a Disconnected Wi-Fi state and every caught exception all end in
        /// WifiNoSignal; the access point handle is disposed when the using block exits.
        /// </summary>
        static Status WiFiStatus(bool flagOnline)
        {

            try
            {
                using (var ap = WiFiManager.GetConnectedAP())
                {
                    if (ap == null) // It is valid State => Disconnected
                    {
                        FSLogger.DebugC("GetConnectedAP can be null, means Disconnected");
                        return Status.WifiNoSignal;
                    }

                    FSLogger.DebugC("ConnectionState: %s1 /level: %d1", ap.NetworkInformation.Rssi, 9999999L, 9999999L, 9999999L, 9999999L,
                        FSLogger.GetEnumName(WiFiManager.ConnectionState));

                    // With an access point present, any state other than Disconnected is mapped by
                    // its signal level.
                    switch (WiFiManager.ConnectionState)
                    {
                        case WiFiConnectionState.Disconnected:
                            return Status.WifiNoSignal;
                        default:
                            return WiFiLevel(ap.NetworkInformation.RssiLevel, flagOnline);
                    }
                }
            }
            catch (global::System.InvalidOperationException e) // 이 예외는 WIFI의 신호가 약하거나 아예 없을 경우 발생 됨.
            {
                FSLogger.DebugC("InvalidOperationException means no signal: %s1", e.Message);
                return Status.WifiNoSignal;
            }
            catch (global::System.NotSupportedException e)
            {
                FSLogger.DebugC("System Not Supported: %s1", e.Message);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return Status.WifiNoSignal;
        }

        /// <summary>
        /// Level Zero maps to VeryWeak and level Four to VeryStrong; for example, level Two with
        /// flagOnline false gives WifiMediumNoAccess (13).
        /// </summary>
        static Status WiFiLevel(WiFiRssiLevel rssiLevel, bool flagOnline) // WIFIRssiLevel (1~3까지 사실상)
        {
            FSLogger.DebugC("WiFiRssiLevel: %s1 ,/FlagOnline: %s2", FSLogger.GetEnumName(rssiLevel), flagOnline ? "T" : "F");
            switch (rssiLevel)
            {
                case WiFiRssiLevel.Zero:
                    if (flagOnline)
                    {
                        return Status.WifiVeryWeakConnected;
                    }
                    else
                    {
                        return Status.WifiVeryWeakNoAccess;
                    }
                case WiFiRssiLevel.One:
                    if (flagOnline)
                    {
                        return Status.WifiWeakConnected;
                    }
                    else
                    {
                        return Status.WifiWeakNoAccess;
                    }
                case WiFiRssiLevel.Two:
                    if (flagOnline)
                    {
                        return Status.WifiMediumConnected;
                    }
                    else
                    {
                        return Status.WifiMediumNoAccess;
                    }
                case WiFiRssiLevel.Three:
                    if (flagOnline)
                    {
                        return Status.WifiStrongConnected;
                    }
                    else
                    {
                        return Status.WifiStrongNoAccess;
                    }
                case WiFiRssiLevel.Four:
                    if (flagOnline)
                    {
                        return Status.WifiVeryStrongConnected;
                    }
                    else
                    {
                        return Status.WifiVeryStrongNoAccess;
                    }
                default:
                    // This exception is caught by the general handler in WiFiStatus, which logs it
                    // and returns WifiNoSignal.
                    throw new global::System.Exception(string.Format("Invalid  RssiLevel: {0}", rssiLevel));
            }
        }
    }
}
