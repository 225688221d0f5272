/*
 * Turns the device's current connection into one EStatus value for the network setting UI.
 * CurrentNetworkStatus reads the active connection type from ConnectionManager and hands off to a
 * helper for that type. The Wi-Fi helper asks WiFiManager for the access point and maps its RSSI
 * level to one of five strength grades, each split by flagOnline into a Connected or a NoAccess
 * variant. Lookup failures are logged and become Disconnected or WifiNoSignal instead of
 * propagating. The Wi-Fi path also caches the access point name, which GetConnectedAPName returns
 * until the next status query.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Network utility
    /// </summary>
    public sealed class NSNetworkUtil
    {
        /// <summary>
        /// The Wifi strength members follow RSSI levels Level0 to Level4 in ascending order, once
        /// for the online case and once for the no-access case.
        /// </summary>
        public enum EStatus
        {
            Checking,
            WireConnected,
            WireConnectedNoAccess,
            CellularConnected,
            Disconnected,
            WifiVeryWeakConnected,
            WifiWeakConnected,
            WifiMediumConnected,
            WifiStrongConnected,
            WifiVeryStrongConnected,
            WifiNoSignal,
            WifiVeryWeakNoAccess,
            WifiWeakNoAccess,
            WifiMediumNoAccess,
            WifiStrongNoAccess,
            WifiVeryStrongNoAccess
        }

        /// <summary>
        /// Static and shared by all callers. It is cleared at the start of every
        /// CurrentNetworkStatus call and filled only when the Wi-Fi path finds a connected access
        /// point. It stays empty for wired, cellular and disconnected results.
        /// </summary>
        private static string m_strAPName;
        /// <summary>
        /// Current network status.
        /// </summary>
        /// <returns>Current EStatus</returns>
        public static EStatus CurrentNetworkStatus(bool flagOnline)
        {
            // The switch sees these defaults if reading the current connection throws, so that
            // failure ends in EStatus.Disconnected.
            ConnectionType connectionType = ConnectionType.Disconnected;
            ConnectionState connectionState = ConnectionState.Disconnected;

            m_strAPName = "";
            // Check current network connection state
            try
            {
                ConnectionItem currentConnection = ConnectionManager.CurrentConnection;
                
                connectionType = currentConnection.Type;

                // State is read only for wired and cellular links. The Wi-Fi branch ignores it and
                // asks WiFiManager for its own connection state.
                if (connectionType == ConnectionType.Ethernet || connectionType == ConnectionType.Cellular)
                    connectionState = currentConnection.State;
                
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, null);
            }

            FSLogger.Debug(string.Format("[CobaNS] connectionType: {0}, connectionState: {1} , flagOnline: {2}",
                connectionType, connectionState, flagOnline));

            switch (connectionType)
            {
                case ConnectionType.Ethernet:
                    return EthernetStatus(connectionState, flagOnline);
                case ConnectionType.Cellular:
                    return CellularStatus(connectionState, flagOnline);
                case ConnectionType.WiFi:
                    return WiFiStatus(flagOnline);
                case ConnectionType.Disconnected:
                    return EStatus.Disconnected;
                default:
                    return EStatus.Checking;
            }
        }

        /// <summary>
        /// Returns true only when the current connection reports Connected. Any other state, or an
        /// exception while reading it, gives false. It does not touch the cached access point name.
        /// </summary>
        public static bool FlagNetworkConnected()
        {
            FSLogger.Debug("[CobaNS]FlagNetworkConnected");
            // Check current network connection state
            try
            {
                ConnectionItem currentConnection = ConnectionManager.CurrentConnection;
                FSLogger.Debug(string.Format("[CobaNS] connectionState: {0}", currentConnection.State));
                if (currentConnection.State == ConnectionState.Connected)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, null);
            }
            return false;
        }

        /// <summary>
        /// A connected wired link becomes WireConnected when flagOnline is set and
        /// WireConnectedNoAccess otherwise. Every other state counts as Disconnected.
        /// </summary>
        private static EStatus EthernetStatus(ConnectionState connectionState, bool flagOnline)
        {
            if(connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                    return EStatus.WireConnected;
                return EStatus.WireConnectedNoAccess;
            }
            else
            {
                return EStatus.Disconnected;
            }
        }

        /// <summary>
        /// Any state other than Connected gives Disconnected, whatever flagOnline is.
        /// </summary>
        private static EStatus CellularStatus(ConnectionState connectionState, bool flagOnline)
        {
            if (connectionState == ConnectionState.Connected)
            {
                if (flagOnline)
                    return EStatus.CellularConnected;
                return EStatus.WireConnectedNoAccess;
            }
            else
            {
                return EStatus.Disconnected;
            }
        }


        private static EStatus WiFiStatus(bool flagOnline)
        {
            // Declared outside the try so the finally block can dispose the access point handle on
            // every exit path, including after the return value has been computed.
            WiFiAP connectedAP = null;
            try
            {
                connectedAP = WiFiManager.GetConnectedAP();
                m_strAPName = "";
                if (connectedAP == null)
                {
                    FSLogger.Debug("[CobaNS]GetConnectedAP can be null, means Disconnected");
                    return EStatus.WifiNoSignal;
                }
                
                m_strAPName = connectedAP.NetworkInformation.Essid;
                FSLogger.Error("[cobaNS]ConnectionState: " + WiFiManager.ConnectionState.ToString()
                    + " /level: " + connectedAP.NetworkInformation.Rssi.ToString()
                    + " /ssid :" + m_strAPName);

                switch (WiFiManager.ConnectionState)
                {
                    case WiFiConnectionState.Disconnected:
                        return EStatus.WifiNoSignal;
                    // Association and Configuration are graded by signal strength exactly like
                    // Connected. For example, RssiLevel Level2 with flagOnline false yields
                    // WifiMediumNoAccess.
                    case WiFiConnectionState.Association:
                    case WiFiConnectionState.Configuration:
                    case WiFiConnectionState.Connected:
                        return WiFiLevel(connectedAP.NetworkInformation.RssiLevel, flagOnline);
                    default:
                        // This is unexpected result. But, return RSSI level for safety
                        return WiFiLevel(connectedAP.NetworkInformation.RssiLevel, flagOnline);
                }
            }
            catch(InvalidOperationException exception)
            {
                FSLogger.Debug("[CobaNS]InvalidOperationException means no signal: " + exception.Message);
                return EStatus.WifiNoSignal;
            }
            catch(NotSupportedException ex)
            {
                FSLogger.Debug("[CobaNS] System Not Supported: " + ex.Message);
                return NSNetworkUtil.EStatus.WifiNoSignal;
            }
            catch (Exception e)
            {
                // This also catches the exception WiFiLevel throws for an unlisted RSSI level, so
                // that case ends as WifiNoSignal.
                FSLogger.Exception(e, null);
                return NSNetworkUtil.EStatus.WifiNoSignal;
            }
            finally
            {
                if (connectedAP != null)
                {
                    connectedAP.Dispose();
                    connectedAP = null;
                }
            }
        }

        /// <summary>
        /// The RSSI level picks the grade and flagOnline picks the variant, from Level0 for
        /// VeryWeak up to Level4 for VeryStrong. For example, Level3 with flagOnline true gives
        /// WifiStrongConnected. Any other level throws.
        /// </summary>
        private static EStatus WiFiLevel(WiFiRssiLevel rssiLevel, bool flagOnline)
        {
            switch (rssiLevel)
            {
                case WiFiRssiLevel.Level0:
                    if (flagOnline)
                        return EStatus.WifiVeryWeakConnected;
                    return EStatus.WifiVeryWeakNoAccess;
                case WiFiRssiLevel.Level1:
                    if (flagOnline)
                        return EStatus.WifiWeakConnected;
                    return EStatus.WifiWeakNoAccess;
                case WiFiRssiLevel.Level2:
                    if (flagOnline)
                        return EStatus.WifiMediumConnected;
                    return EStatus.WifiMediumNoAccess;
                case WiFiRssiLevel.Level3:
                    if (flagOnline)
                        return EStatus.WifiStrongConnected;
                    return EStatus.WifiStrongNoAccess;
                case WiFiRssiLevel.Level4:
                    if (flagOnline)
                        return EStatus.WifiVeryStrongConnected;
                    return EStatus.WifiVeryStrongNoAccess;
                default:
                    throw new Exception(string.Format("Invalid  RssiLevel: {0}", rssiLevel));
            }
        }

        /// <summary>
        /// Returns the name cached by the last CurrentNetworkStatus call. It is empty unless that
        /// call took the Wi-Fi path and found a connected access point.
        /// </summary>
        public static string GetConnectedAPName()
        {
            return m_strAPName;
        }

    }
}
