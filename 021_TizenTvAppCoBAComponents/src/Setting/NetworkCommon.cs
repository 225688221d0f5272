using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Network.Bluetooth;
using Tizen.TV.System;
using Newtonsoft.Json;
using Config = Tizen.TV.System.Config;
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class NetworkCommon
    {
        #region Monitor interface

        static bool bEnableNetworkMenuItem = true; // It is enabled by default
        static int iWiFiOFFONSupported = -1; //uninitialize value
        private static BluetoothHid m_ConnectedSmartRC = null;
        private static BluetoothDevice m_devBluetoothDevice = null; // for GSM #466243, #466240 fix

        /// <summary>
        /// API to check if SmartHub Requested DDP is Disable or Enabled
        /// this will show popup when feature is disable.
        /// Apps use this API should be ready for app press return/exit from the popup itself
        /// </summary>
        /// <returns></returns>
        public static bool ShowDisableInfomation()
        {
            // GSM PR #449736, #449729
            bool bNetworkItemEnable = IsNetworkItemInMenuEnable();
            // Returns false when the feature is enabled so callers continue; true means the popup
            // was shown and callers must stop.
            if (bNetworkItemEnable == true)
            {
                return false;
            }

            ShowDisableMessage();
            return true;
        }
        /// <summary>
        /// API to check EU Regulation for Wake Up On Wireless
        /// </summary>
        /// <returns></returns>
        public static bool IsEURegulationEnabled()
        {
            bool bRet = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/setting.eu_energy_regulation");
            FSLogger.Error("[CobaNS] {bRet}");
            return bRet;
        }


        public static void LaunchNetworkSetting()
        {
            // Each launcher bails out here, so a disabled feature only shows the toast.
            if (ShowDisableInfomation() == true)
            {
                return;
            }

            Dictionary<string, string> dParam = new Dictionary<string, string>();
            dParam.Add("caller_id", DB.PACKAGE_NAME);
            dParam.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            AppLauncher.LaunchApp("org.tizen.NetworkSetting-Tizen", dParam);
        }
        public static void LaunchNetworkSettingSpecificPage()
        {
            if (ShowDisableInfomation() == true)
            {
                return;
            }
            Dictionary<string, string> dParam = new Dictionary<string, string>();
            dParam.Add("caller_id", DB.PACKAGE_NAME);
            // Without start_page the setting app opens on its default page.
            if (IsWirelessNetwork())
            {
                dParam.Add("start_page", "NetworkWireless");
            }
            dParam.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            AppLauncher.LaunchApp("org.tizen.NetworkSetting-Tizen", dParam);
        }

        public static void LaunchNetworkStatus()
        {
            if (ShowDisableInfomation() == true)
            {
                return;
            }

            Dictionary<string, string> dParam = new Dictionary<string, string>();
            dParam.Add("type", "networkstatus");
            dParam.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            AppLauncher.LaunchApp("org.tizen.menu", dParam);
         }

        public static bool IsWirelessNetwork()
        {
            bool bWirelessNetwork = false;
            String strNetworkType = Vconf.GetString("db/menu/network/network_type");
            // Throws if the vconf key returns null; the match is exact and case-sensitive.
            if (strNetworkType.Equals("Wireless"))
            {
                bWirelessNetwork = true;
            }
            else
            {
                bWirelessNetwork = false;
            }
            FSLogger.Debug( String.Format( "[CobaNS]IsWirelessNetwork : {0}" , bWirelessNetwork ) );
            return bWirelessNetwork;
            
        }

        public static bool IsWiFiON()
        {
            int iON = 0;
            Vconf.GetInt("db/wifi/enabled", out iON);
            // Any value other than 1, including an unread key left at 0, counts as off.
            return (iON == 1);
        }
        /* WiFi monitor service listens signal */
        public static void ResetWiFiBTChip()
        {
            FSLogger.Error("[CobaNS] Wifi Reset Request--->2");
            // Send reset Wifi daemon request - ResetWiFiBTChip
            Vconf.SetInt("memory/wifimonitor/reset_request", 2);
        }
        /* WiFi on does following:
         * send autoconnect request to wifi module
         * set db/wifi/enabled to 1
         * VConf daemon receives notification to act based on this db
         * WiFi on doesn't send power on command.
         * 
         * WiFi off does following:
         * Power off smart rc, start timer (increase timer, if needed)
         * Bluetooth callback for power off, send power off command
         * WiFI off power off the wifi module. current flow is through DB
         * set db/wifi/enabled to 0
         * VConf daemon receives notification to act based on this db
         * WiFi off app might not be alive when this happens.
         */
        public static void SetWiFiON(bool bON)
        {
            if (bON == true)
            {
                FSLogger.Error("[CobaNS] Wifi state changed OFF-->ON");
                Vconf.SetInt("db/wifi/enabled", 1);
            }
            else
            {
                FSLogger.Error("[CobaNS] Wifi state changed ON--->OFF");
                // cut smart rc connection first
                bool bRet = DisconnectSmartRC();

                // set vconfs
                Vconf.SetInt("db/wifi/enabled", 0);
                if (bRet == false)
                {
                    FSLogger.Error("[CobaNS] SmartRC not connected, reset wifibt chip");
                    ResetWiFiBTChip();
                }
            }
        }
        //GSM #466243, #466240 fix
        private static void SmartRCConnectionStateChangedCallback(object sender, HidConnectionStateChangedEventArgs e)
        {

            FSLogger.Error(string.Format("[CobaNS]SmartRCConnectionStateChangedCallback: {0}, {1}", e.Result, e.IsConnected));
            // A null handle means DeInitializeOnExit already cleared it or the callback fired
            // twice; then no reset is requested.
            if ((m_ConnectedSmartRC !=null))
            {
                // Unsubscribe first so one disconnect request triggers at most one chip reset.
                m_ConnectedSmartRC.HidConnectionStateChanged -= SmartRCConnectionStateChangedCallback;
                m_ConnectedSmartRC = null;
                m_devBluetoothDevice = null;
                if (e.IsConnected == false)
                {
                    // Wait before resetting so the disconnect can settle; the reset runs only when
                    // the callback reports the remote as disconnected.
                    global::System.Threading.Thread.Sleep(500);
                    ResetWiFiBTChip();
                }
            }
            else
            {
                FSLogger.Error("{CobaNS} SmartRC object null");
            }
        }
        public static bool DisconnectSmartRC()
        {
            bool result = true;

            // If the key cannot be read, the outcome depends on what GetBool leaves in result, not
            // on the initial true.
            Vconf.GetBool("memory/bluetooth/bt_smart_rc_connected", out result);
            if (!result)
            {
                FSLogger.Error("[CobaNS] ResetBluetooth failed=> SmartRC not connected");
                return false;
            }

            string devAddress = Vconf.GetString("file/bluetooth/bt_last_connected_smart_rc");
            // An empty string is not caught here and goes on to GetBondedDevice.
            if (devAddress == null)
            {
                FSLogger.Error("[CobaNS] ResetBluetooth failed=> SmartRC mac address null");
                return false;
            }
            //GSM #466243, #466240 fix
            BluetoothDevice devBluetoothDevice = BluetoothAdapter.GetBondedDevice(devAddress);
            if (devBluetoothDevice == null)
            {
                FSLogger.Error("[CobaNS] ResetBluetooth failed=>GetBondedDevice return null");
                return false;
            }
            BluetoothHid connectedSmartRC = devBluetoothDevice.GetProfile<BluetoothHid>();
            if(connectedSmartRC == null)
            {
                FSLogger.Error("[CobaNS] ResetBluetooth failed=>GetProfile return null");
                return false;
            }
            // Kept in statics so the callback and DeInitializeOnExit can reach and unsubscribe the
            // same profile object.
            m_devBluetoothDevice = devBluetoothDevice;
            m_ConnectedSmartRC = connectedSmartRC;
            // Removing before adding keeps a single subscription when this runs more than once on
            // the same profile object.
            m_ConnectedSmartRC.HidConnectionStateChanged -= SmartRCConnectionStateChangedCallback;
            m_ConnectedSmartRC.HidConnectionStateChanged += SmartRCConnectionStateChangedCallback;
            FSLogger.Error("[CobaNS] ResetBluetooth pass=>SmartRC disconnect requested : " + devAddress);
            // Returns true once the request is made; the result arrives later through the
            // callback.
            connectedSmartRC.Disconnect();
            return true;
        }
        #endregion Monitor interface
        public static bool IsItemEnable( string menuId )
        {
            bool ret = false;
            // While the settings service is not ready every item is reported enabled; a failed
            // lookup after that reports it disabled.
            if (Tizen.TV.Service.Settings.Settings.FlagServiceReady() == false)
            {
                FSLogger.Error("[CobaNS] Settings.FlagServiceReady is false,return true");
                return true;
            }

            if (Tizen.TV.Service.Settings.Settings.GetItemPathEnable(menuId, out ret) == false)
            {
                FSLogger.Error("[CobaNS]Settings.GetItemPathEnable return false");
                return false;
            }

            return ret;
        }

        public static bool CheckMenuReturnType(string checkType)
        {
            string launchAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.LAUNCH_APP_ID);
            FSLogger.Debug("CallerAppId: " + launchAppId + ", checkType: " + checkType);

            // Only launches from org.tizen.menu can match; any other caller yields false without
            // parsing.
            if (launchAppId != "org.tizen.menu")
            {
                return false;
            }

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.LAUNCH_APP_CONTROL);
            FSLogger.Debug("AppControlData: " + appControlData);

            if (string.IsNullOrEmpty(appControlData))
            {
                return false;
            }

            // Throws on malformed JSON or on values that are not strings; only a null result is
            // handled here.
            Dictionary<string, string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);
            if (dict == null)
            {
                FSLogger.Info("DeserializeObject: failed " + appControlData);
                return false;
            }

            // Both key and value must match exactly, e.g. {"type":"networkstatus"} with checkType
            // "networkstatus" gives true.
            if (dict.ContainsKey("type") && dict["type"] == checkType)
            {
                return true;
            }
            return false;
        }

        public static void ShowDisableMessage()
        {
            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceNetwork.Text(ResourceNetwork.TextType.TV_SID_NOT_AVAILABLE_ITEM)));
        }


        private static void LaunchSmarthubConnectionTest()
        {
            Dictionary<string, string> dParam = new Dictionary<string, string>();
            dParam.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            // The third argument differs from the other launches in this class and is passed as
            // shown.
            AppLauncher.LaunchApp("org.tizen.smarthub-connection-test", dParam, false);
        }

        private static void NetworkErrorPopupTroubleshootPressed()
        {
            FSLogger.Debug("[CobaNS]NetworkErrorPopupTroubleshootPressed , Launch TroubleShoot ");
            LaunchSmarthubConnectionTest();
        }

        private static void NetworkErrorPopupCancelPressed()
        {
            FSLogger.Debug("[CobaNS] NetworkErrorPopupCancelPressed  pressed, Ignore Cancel button");
        }

        public static void ShowNetworkErrorPopup()
        {
            FSLogger.Error("[CobaNS] ShowNetworkErrorPopup");

            // The button list and strings are built on the calling thread and only captured by the
            // posted delegate.
            List<MessageBox.Button> listButtons = new List<MessageBox.Button>();
            listButtons.Add(new MessageBox.Button(ResourceNetwork.Text(ResourceNetwork.TextType.TV_SID_TROUBLESHOOTING), NetworkErrorPopupTroubleshootPressed));
            listButtons.Add(new MessageBox.Button(ResourceNetwork.Text(ResourceNetwork.TextType.TV_SID_CANCE4), NetworkErrorPopupCancelPressed));

            string title = ResourceSettingHelper.Text("TV_SID_FRAMETV_NETWORK_ERROR");
            string contents = ResourceSettingHelper.Text("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION");

            // Post to main thread as message popup need to be created in main thread
            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                // The last argument 0 is passed through as shown; its meaning lies in MessageBox.
                MessageBox msgPopup = new MessageBox(title, contents, listButtons, 0);
                msgPopup.Show();
            });
        }

        public static bool IsNetworkItemInMenuEnable()
        {
            return bEnableNetworkMenuItem;
        }

        public static void SetNetworkMenuItemEnableStatus(bool bStatus)
        {
            // Process-wide flag read by every launcher through ShowDisableInfomation.
            bEnableNetworkMenuItem = bStatus;
        }
        /// <summary>
        /// To check if wifio on/off is supported as DDP , read featureconfig and store so that it can be used again
        /// repeated call to featureconffile is time consuming
        /// </summary>
        /// <returns></returns>
        public static bool IsWiFiONSupported()
        {
            // -1 means not read yet, then 0 or 1 from the feature config; the cached value lasts
            // for the process.
            if (iWiFiOFFONSupported == -1)
            {
                bool bCustomFeature = Config.system_info.GetCustomBoolean( "com.quavilor/featureconf/network.menuitem.wifi_support");
                // Save in local cache
                if (bCustomFeature == false)
                {
                    iWiFiOFFONSupported = 0;
                }
                else
                {
                    iWiFiOFFONSupported = 1;
                }
            }
            FSLogger.Error("[CobaNS] {bRet}");
            return (iWiFiOFFONSupported == 1);
        }
        /* De initialize all local handles. this should be called in OnExit when app about to suspend */
        public static void DeInitializeOnExit()
        {
            // avoid memory leak by removing callback in exit app
            if (m_ConnectedSmartRC != null)
            {
                FSLogger.Error("Exit");
                m_ConnectedSmartRC.HidConnectionStateChanged -= SmartRCConnectionStateChangedCallback;
                m_ConnectedSmartRC = null;
                m_devBluetoothDevice = null;
            }
        }
        /**
         * @brief : Send App KPI data to Networ Daemon
         * @param strKPIData: KPI data to be sent 
         * @return None
         */
        public static void SendKPIDataToNWDaemon(string strKPIData)
        {
            FSLogger.Error("[CobaNS]kpi=>{strKPIData}");
            // The KPI string is written as is to the daemon command key; a later write replaces
            // any value not yet read.
            Vconf.SetString("memory/menu/network/nw_daemon_command",strKPIData);
        }


    }
}
