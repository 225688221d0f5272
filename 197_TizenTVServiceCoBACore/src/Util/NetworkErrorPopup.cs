/*
 * Classifies why the network is unavailable and shows the matching popup, offering a settings
 * launch, a Wi-Fi power-on attempt or a troubleshooting launch. ShowPopup runs
 * GetConnectionErrorType, then opens one of three message boxes. Choosing Connect on the Wi-Fi-off
 * box starts an attempt: StartProcess sets isConnecting, subscribes to connection-type and config
 * changes and starts a timer. The attempt ends in FinishProcess, reached through a connection-type
 * event, a timeout (which shows the common error box) or Cancel. Cancel runs on config changes or
 * a new ShowPopup, and it turns Wi-Fi back off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    internal sealed class NetworkErrorPopup : Singleton<NetworkErrorPopup>, ITimer, IConfigStrListener, IConfigIntListener
    {
        /// <summary>
        /// Value passed to GetTimer for each connect attempt; if it fires while isConnecting is
        /// still true, the common error popup replaces the pending attempt.
        /// </summary>
        private static readonly uint TIMER_CONNECTING = 10000;

        public enum ErrorType
        {
            NoSettingInfo,
            WifiOff,
            ErrorCommon,
        }

        /// <summary>
        /// Timer for the current attempt, or null when no attempt is pending; StartProcess replaces
        /// it and FinishProcess stops and clears it.
        /// </summary>
        private CSTimer timer = null;
        /// <summary>
        /// True from StartProcess until FinishProcess; Cancel and OnTimer act only while it is set.
        /// </summary>
        private bool isConnecting = false;

        /// <summary>
        /// Checks run in a fixed order, and the first match wins. A default gateway, a non-wireless
        /// type or any thrown exception gives ErrorCommon. No saved Wi-Fi configurations gives
        /// NoSettingInfo, even when Wi-Fi is also off. A wifiState of 0 gives WifiOff. For example,
        /// wireless with 2 saved configurations and state 0 gives WifiOff, while the same case with
        /// state 1 falls through to ErrorCommon.
        /// </summary>
        private ErrorType GetConnectionErrorType()
        {
            string networkType;
            int settingInfoCount;
            int wifiState;

            try
            {
                bool value = false;
                NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref value);
                FSLogger.DebugC("Gateway : %s1", value ? "T" : "F");

                if (value)
                {
                    return ErrorType.ErrorCommon;
                }
            }
            catch
            {
                FSLogger.DebugC("Gateway Exception");
                return ErrorType.ErrorCommon;
            }

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TV_COBA_NET_TYPE, out networkType);
            FSLogger.DebugC("Network type : %s1", networkType);

            // String.Equals is ordinal and case-sensitive, so a null or differently cased type
            // takes the ErrorCommon branch.
            if (!String.Equals(networkType, "Wireless"))
            {
                FSLogger.DebugC("Not wireless");
                return ErrorType.ErrorCommon;
            }

            settingInfoCount = 0;
            try
            {
                settingInfoCount = WiFiManager.GetWiFiConfigurations().ToList().Count;
                FSLogger.DebugC("Setup Info Count : %d1", settingInfoCount);
            }
            catch
            {
                FSLogger.DebugC("Get Setup info Exception");
                return ErrorType.ErrorCommon;
            }

            if (settingInfoCount == 0)
            {
                return ErrorType.NoSettingInfo;
            }

            wifiState = 0;
            try
            {
                WifiAPIs.GetWifiState(ref wifiState);
                FSLogger.DebugC("WIFI State : %d1", wifiState);

                if (wifiState == 0)
                {
                    return ErrorType.WifiOff;
                }
            }
            catch
            {
                FSLogger.DebugC("Get WIFI State Exception");
                return ErrorType.ErrorCommon;
            }

            return ErrorType.ErrorCommon;
        }

        internal void ShowPopup()
        {
            // A pending attempt is cancelled first, so its listeners and timer cannot act on top
            // of the new popup.
            if (isConnecting)
            {
                Cancel();
            }

            ErrorType errorType = GetConnectionErrorType();
            FSLogger.ErrorC("type : %s1", FSLogger.GetEnumName(errorType));

            switch (errorType)
            {
                case ErrorType.NoSettingInfo:
                    ShowNoSettingInfo();
                    break;
                case ErrorType.WifiOff:
                    ShowWifiOff();
                    break;
                case ErrorType.ErrorCommon:
                    ShowNetworkErrorCommon();
                    break;
            }
        }

        private void ShowNoSettingInfo()
        {
            string connectionText = ResourceCommon.Text(ResourceCommon.TextType.Connect);
            string cancelText = ResourceCommon.Text(ResourceCommon.TextType.Cancel);
            // The Cancel button has no callback, so choosing it only closes the box and leaves any
            // state unchanged.
            List<Button> buttonList = new List<Button>
            {
                new Button(connectionText, OnSettingsConnectSelected), //"Connect"
                new Button(cancelText) //"Cancel"
            };
            string titleText = ResourceCommon.Text(ResourceCommon.TextType.NoNetworkConnection);
            string messageText = ResourceCommon.Text(ResourceCommon.TextType.NoNetworkSettings);
            //TV-10836 Not to use CustomMessageBox and Button2GMessageBox because finally close key event is triggered once more.
#pragma warning disable CS0618 // Ignore obsolete
            MessageBox popup = new MessageBox(titleText, messageText, buttonList, 0, DimType.Full);
#pragma warning restore CS0618
            popup.Show();
        }

        private void ShowWifiOff()
        {
            string connectText = ResourceCommon.Text(ResourceCommon.TextType.Connect);
            string cancelText = ResourceCommon.Text(ResourceCommon.TextType.Cancel);
            List<Button> buttonList = new List<Button>
            {
                new Button(connectText, OnWifiConnectSelected), //"Connect"
                new Button(cancelText) //"Cancel"
            };
            string titleText = ResourceCommon.Text(ResourceCommon.TextType.NoWifiConnection);
            string messageText = ResourceCommon.Text(ResourceCommon.TextType.ConectWifi);
            //TV-10836 Not to use CustomMessageBox and Button2GMessageBox because finally close key event is triggered once more.
#pragma warning disable CS0618 // Ignore obsolete
            MessageBox popup = new MessageBox(titleText, messageText, buttonList, 0, DimType.Full);
#pragma warning restore CS0618
            popup.Show();
        }

        private void ShowNetworkErrorCommon()
        {
            string troubleShootText = ResourceCommon.Text(ResourceCommon.TextType.TroubleShoot);
            string cancelText = ResourceCommon.Text(ResourceCommon.TextType.Cancel);
            List<Button> buttonList = new List<Button>
            {
                new Button(troubleShootText, OnTroubleShootSelected), //"Troubleshoot"
                new Button(cancelText) //"Cancel"
            };
            string titleText = ResourceCommon.Text(ResourceCommon.TextType.NetworkError);
            string messageText = ResourceCommon.Text(ResourceCommon.TextType.UnableConnectNW);
            //TV-10836 Not to use CustomMessageBox and Button2GMessageBox because finally close key event is triggered once more.
#pragma warning disable CS0618 // Ignore obsolete
            MessageBox popup = new MessageBox(titleText, messageText, buttonList, 0, DimType.Full);
#pragma warning restore CS0618
            popup.Show();
        }

        private void OnSettingsConnectSelected()
        {
            // Opens the network settings app on its wireless page. This package is passed as
            // caller_id and under the relocate key.
            Dictionary<string, string> appData = new Dictionary<string, string>();
            appData.Add("caller_id", DB.PACKAGE_NAME);
            appData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            appData.Add("start_page", "NetworkWireless");
            AppLauncher.LaunchApp("org.tizen.NetworkSetting-Tizen", appData, false);
        }

        private void OnWifiConnectSelected()
        {
            // StartProcess runs before SetWifiState so the listeners and the timer are in place
            // before Wi-Fi state changes can be reported. If SetWifiState throws, the exception is
            // only logged and the attempt stays pending until the timer ends it.
            try
            {
                StartProcess();
                WifiAPIs.SetWifiState(true);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }

            // The "connecting" toast is shown whether or not the Wi-Fi call succeeded.
            ShowConnectPopup(false);
        }

        private void OnTroubleShootSelected()
        {
            Dictionary<string, string> appData = new Dictionary<string, string>();
            appData.Add("caller_id", DB.PACKAGE_NAME);
            appData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
            AppLauncher.LaunchApp("org.tizen.smarthub-connection-test", appData, false); //Check connection in Trouble Shoot
        }

        private void ShowConnectPopup(bool connected)
        {
            if (connected)
            {
                BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceCommon.Text(ResourceCommon.TextType.Connected)));
            }
            else
            {
                BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceCommon.Text(ResourceCommon.TextType.WIFIConnecting)));
            }
        }

        /// <summary>
        /// Undoes an attempt by requesting Wi-Fi off and then tearing down. It does nothing when no
        /// attempt is pending, so repeated calls are harmless.
        /// </summary>
        private void Cancel()
        {
            if (isConnecting)
            {
                WifiAPIs.SetWifiState(false);
                FinishProcess();
            }
        }

        /// <summary>
        /// Every connection-type event ends the attempt. A Disconnected event only skips the
        /// "Connected" toast.
        /// </summary>
        public void OnConnectionTypeChanged(object sender, ConnectionTypeEventArgs e)
        {
            FSLogger.DebugC("%s1", FSLogger.GetEnumName(e.ConnectionType));

            if (e.ConnectionType != ConnectionType.Disconnected)
            {
                ShowConnectPopup(true);
            }

            FinishProcess();
        }

        private void StartProcess()
        {
            isConnecting = true;

            ConnectionManager.ConnectionTypeChanged += OnConnectionTypeChanged;
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.TV_COBA_INET_STATE, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.TV_COBA_WIFI_CONNECT_POPUP, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.TV_COBA_WIFI_STATE, this);

            // A leftover timer is stopped before it is replaced, so an older timer cannot fire
            // OnTimer for the new attempt.
            if (timer != null)
            {
                timer.Stop(true);
            }

            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_CONNECTING);
            timer.SetHandler(this);
            timer.Start();
        }

        /// <summary>
        /// Handles being called with no pending attempt. In C#, removing a handler that is not
        /// subscribed from an event is a no-op.
        /// </summary>
        private void FinishProcess()
        {
            isConnecting = false;

            if (timer != null)
            {
                timer.Stop(true);
            }

            timer = null;

            ConnectionManager.ConnectionTypeChanged -= OnConnectionTypeChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.TV_COBA_INET_STATE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.TV_COBA_WIFI_CONNECT_POPUP, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.TV_COBA_WIFI_STATE, this);
        }

        /// <summary>
        /// On timeout this shows the common error box and ends the attempt, but unlike Cancel it
        /// leaves Wi-Fi on. It returns false in every case.
        /// </summary>
        public bool OnTimer()
        {
            if (isConnecting)
            {
                ShowNetworkErrorCommon();
                FinishProcess();
            }

            return false;
        }

        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("VConf Changed: [%s1] => [%s2]", FSLogger.GetEnumName(key), changedValue);

            //Close if connection is done or media changed
            switch (key)
            {
                case FSConfigAdapter.StrKey.TV_COBA_INET_STATE:
                    // Any internet state other than "full" cancels the attempt, which also turns
                    // Wi-Fi off.
                    if (changedValue != "full")
                    {
                        Cancel();
                    }
                    break;
                case FSConfigAdapter.StrKey.TV_COBA_WIFI_CONNECT_POPUP:
                    // Any popup value other than this exact string cancels the attempt.
                    if (changedValue != "d/media.category")
                    {
                        Cancel();
                    }
                    break;
            }
        }

        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("VConf Changed: [%s1] => [%d1]", FSLogger.GetEnumName(key), changedValue);

            //Close if Wifi turned off
            if (key == FSConfigAdapter.IntKey.TV_COBA_WIFI_STATE && changedValue == 0)
            {
                Cancel();
            }
        }
    }
}
