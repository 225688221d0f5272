/*
 * Shows a network-error popup whose message and action button depend on why the device is offline,
 * and can try to switch Wi-Fi back on. With no explicit type, the constructor probes the device
 * through GetNetworkErrorType and then fills the base Popup's title, text and buttons. The Wi-Fi
 * button runs StartConnection, which sets isConnecting, subscribes to connection-type changes and
 * starts a timer. Whichever fires first, the connection event or the timer tick, calls
 * FinishConnection to clear that shared state. A timeout opens a fresh CommonError popup, and a
 * successful change shows a toast.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.System;
using Tizen.Network.Connection;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Com.Quavilor.TV.ArtApp.DataManagement;

using Tizen.Applications;
using Tizen.TV.Service.SourceList;
using ApplicationID = Com.Quavilor.TV.ArtApp.DataManagement.Config.Define.ApplicationID;

/*
        +----------------------------------------------------+
        |  PopupTemplate                                     |
        +----------------------------------------------------+
        |                                                    |
        |                       Title                        |
        |                                                    |
        +----------------------------------------------------+
        |                                                    |
        |                                                    |
        |                                                    |
        |                      Contents                      |
        |                                                    |
        |                                                    |
        +----------------------------------------------------+
        |                        Button                      |
        +----------------------------------------------------+
*/

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class NetworkErrorPopup : Popup
    {
        /// <summary>
        /// Cause the popup describes. None is the constructor's default and means the cause must be
        /// probed from the device; GetNetworkErrorType never returns it.
        /// </summary>
        public enum NetworkErrorType
        {
            CommonError = 0,
            NoSettingInfo,
            WifiOff,
            None
        }

        /// <summary>
        /// Passed to the NUI Timer, which counts in milliseconds, so a Wi-Fi attempt gets 10
        /// seconds before the failure popup appears.
        /// </summary>
        private static readonly uint TIME_NETWORK_CONNECTING = 10000;
        /// <summary>
        /// Timeout handed to each toast shown by ShowConnectionPopup.
        /// </summary>
        private static readonly uint DEFAULT_TIME_POPUP = 3000;

        /// <summary>
        /// Set from StartConnection until FinishConnection; the timer tick opens the failure popup
        /// only while it is still set, so a connection event that arrives first cancels the timeout
        /// path.
        /// </summary>
        private bool isConnecting = false;
        /// <summary>
        /// Timer for the current Wi-Fi attempt, null when none is running; Dispose also releases
        /// it.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Probes in a fixed order and returns the first specific cause found. A default gateway, a
        /// non-wireless network type, any probe exception, or Wi-Fi that is on with saved settings
        /// all yield CommonError. For example, a wireless type with 2 saved configurations and
        /// Wi-Fi state 0 returns WifiOff; the same with 0 configurations returns NoSettingInfo
        /// before the Wi-Fi state is read.
        /// </summary>
        private NetworkErrorType GetNetworkErrorType()
        {
            bool gateway = false;
            try
            {
                gateway = false;
                // When a default gateway is reported, the Wi-Fi specific checks are skipped and
                // the generic error is used.
                NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref gateway);
                ArtLog.I("Gateway : " + gateway);
                if (gateway)
                {
                    return NetworkErrorType.CommonError;
                }
            }
            catch (Exception e)
            {
                ArtLog.E("Gateway Exception");
                ArtLog.Exception(e);
                return NetworkErrorType.CommonError;

            }

            string networkType = Vconf.GetString("db/menu/network/network_type");
            ArtLog.I("Network type : " + networkType);
            // Ordinal, case-sensitive comparison, so a null or differently cased value also counts
            // as not wireless.
            if (!string.Equals(networkType, "Wireless"))
            {
                ArtLog.E("Not wireless");
                return NetworkErrorType.CommonError;
            }

            int networkSetupInfoCount = 0;
            try
            {
                // Counts the saved Wi-Fi configurations; zero is reported as NoSettingInfo.
                networkSetupInfoCount = Tizen.Network.WiFi.WiFiManager.GetWiFiConfigurations().ToList<Tizen.Network.WiFi.WiFiConfiguration>().Count;

                ArtLog.I(string.Format("Setup Info Count : {0}", networkSetupInfoCount));
            }
            catch (Exception e)
            {
                ArtLog.E("Get Setup info Exception");
                ArtLog.Exception(e);
                return NetworkErrorType.CommonError;
            }

            if (networkSetupInfoCount == 0)
            {
                return NetworkErrorType.NoSettingInfo;
            }

            int wifiState = 0;
            try
            {
                Tizen.TV.Network.TVConnection.WifiAPIs.GetWifiState(ref wifiState);
                ArtLog.I(string.Format("WIFI State : {0}", wifiState));
                // A state of 0 is treated as Wi-Fi switched off; any other value falls through to
                // CommonError.
                if (wifiState == 0)
                {
                    return NetworkErrorType.WifiOff;
                }
            }
            catch (Exception e)
            {

                ArtLog.E("Get WIFI State Exception");
                ArtLog.Exception(e);
                return NetworkErrorType.CommonError;
            }
            return NetworkErrorType.CommonError;
        }

        /// <summary>
        /// Builds the popup for networkErrorType, or for the probed cause when it is None. With
        /// registerExitHandler true, the base ExitHandler is set and the cancel button takes the
        /// exit path instead of only closing. The type-specific action button is added first and
        /// cancel last, so index 0 focuses the action. A value the switch does not match leaves
        /// only the cancel button, with no title or text.
        /// </summary>
        public NetworkErrorPopup(bool registerExitHandler = false, NetworkErrorType networkErrorType = NetworkErrorType.None)
        {
            if (networkErrorType == NetworkErrorType.None)
            {
                if (isConnecting)
                {
                    WifiAPIs.SetWifiState(false);
                    FinishConnection();
                }
                networkErrorType = GetNetworkErrorType();
            }

            PopupButton.PopupButtonSelectHandler CancelButtonHandler = OnPopupCancelButtonPressed;

            // 10601 : Exit app popup 
            if (registerExitHandler == true)
            {
                ExitHandler = OnExitHandler;
                CancelButtonHandler = OnExitButtonSelected;
            }

            List<PopupButton> buttons = new List<PopupButton>();

            switch (networkErrorType)
            {
                case NetworkErrorType.CommonError:
                    {
                        buttons.Add(new PopupButton(TextResourceHelper.GetText(TextTypes.NetworkTroubleShoot), OnPopupNetworkTroubleShootButtonPressed));
                        Title = TextResourceHelper.GetText(TextTypes.NetworkError);
                        Contents = TextResourceHelper.GetText(TextTypes.UnableToConnectToNetwork);
                    }
                    break;
                case NetworkErrorType.NoSettingInfo:
                    {
                        buttons.Add(new PopupButton(TextResourceHelper.GetText(TextTypes.Connect), OnPopupSettingConnectButtonPressed));
                        Title = TextResourceHelper.GetText(TextTypes.NoNetworkConnection);
                        Contents = TextResourceHelper.GetText(TextTypes.NoNetworkSettings);
                    }
                    break;
                case NetworkErrorType.WifiOff:
                    {
                        buttons.Add(new PopupButton(TextResourceHelper.GetText(TextTypes.Connect), OnPopupWifiConnectButtonPressed));
                        Title = TextResourceHelper.GetText(TextTypes.NoWifiConnection);
                        Contents = TextResourceHelper.GetText(TextTypes.ConnectToWifi);
                    }
                    break;
            }

            // common buttons
            buttons.Add(new PopupButton(TextResourceHelper.GetText(TextTypes.NetworkCancel), CancelButtonHandler));
            ListButtons = buttons;
            FocusButtonIndex = 0;

            PopupType = PopupType.CustomBasic;
        }

        public override void Dispose()
        {
            // Releases the Wi-Fi attempt timer before the base view is disposed.
            UIUtil.DisposeAndEraseTimer(ref timer);
            ArtLog.I("Dispose Timer");

            base.Dispose();
        }

        /// <summary>
        /// Hides this popup and launches the connection-test application by its ID, passing this
        /// app's ID under both keys of the list.
        /// </summary>
        private void OnPopupNetworkTroubleShootButtonPressed(string userdata)
        {
            ArtLog.E("OnPopupNetworkTroubleShootButtonPressed");
            HidePopup();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("caller_id", ApplicationID.ArtApp),
                new KeyValuePair<string, string>("__K_RELOCATE_BELOW", ApplicationID.ArtApp)
            };

            ExApplicationControl.LaunchApp("org.tizen.smarthub-connection-test", list, false);

        }

        /// <summary>
        /// Hides this popup and opens the network settings application, with start_page asking for
        /// its wireless page.
        /// </summary>
        private void OnPopupSettingConnectButtonPressed(string userdata)
        {
            ArtLog.E("OnPopupSettingConnectButtonPressed");
            HidePopup();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("caller_id", ApplicationID.ArtApp),
                new KeyValuePair<string, string>("__K_RELOCATE_BELOW", ApplicationID.ArtApp),
                new KeyValuePair<string, string>("start_page", "NetworkWireless")
            };
            ExApplicationControl.LaunchApp("org.tizen.NetworkSetting-Tizen", list, false);
        }

        /// <summary>
        /// Hides this popup and moves focus to the top view. It starts the attempt before switching
        /// Wi-Fi on, so the subscription and timer already exist when a connection change arrives.
        /// An exception from either call is only logged, and the connecting toast is shown
        /// regardless.
        /// </summary>
        private void OnPopupWifiConnectButtonPressed(string userdata)
        {
            ArtLog.E("OnPopupWifiConnectButtonPressed");
            HidePopup();

            FocusControl.Instance.SetFocusToTopView();

            try
            {
                StartConnection();

                WifiAPIs.SetWifiState(true);
            }
            catch (System.Exception e)
            {
                ArtLog.Exception(e);
            }

            ShowConnectionPopup(false);
        }

        /// <summary>
        /// Arms a new attempt: marks it in progress, listens for connection-type changes and
        /// replaces any running timer with a fresh 10-second one.
        /// </summary>
        private void StartConnection()
        {
            isConnecting = true;

            // register handler for finish to connect
            ConnectionManager.ConnectionTypeChanged += OnConnectionTypeChanged;

            // set timer, popup(failed connecting popup) when finish to connect after TIME_NETWORK_CONNECTING
            if (timer != null)
            {
                timer.Stop();
            }

            timer = new Timer(TIME_NETWORK_CONNECTING);
            timer.Tick += OnNetworkConnectingTimeTicked;
            timer.Start();
        }

        /// <summary>
        /// Ends the attempt from both exit paths. It clears isConnecting, stops the timer, detaches
        /// its tick handler and unsubscribes from connection changes, so later events no longer
        /// reach this hidden popup.
        /// </summary>
        private void FinishConnection()
        {
            isConnecting = false;

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnNetworkConnectingTimeTicked;
            }
            timer = null;

            ConnectionManager.ConnectionTypeChanged -= OnConnectionTypeChanged;
        }

        /// <summary>
        /// Shows the Connected toast when connected is true, otherwise the ConnectingToWifi toast.
        /// </summary>
        private void ShowConnectionPopup(bool connected)
        {
            if (connected)
            {
                ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = TextResourceHelper.GetText(TextTypes.Connected), timeout = DEFAULT_TIME_POPUP }));
            }
            else
            {
                ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = TextResourceHelper.GetText(TextTypes.ConnectingToWifi), timeout = DEFAULT_TIME_POPUP }));
            }
        }

        /// <summary>
        /// Any type other than Disconnected counts as success and shows the Connected toast. A
        /// Disconnected event shows nothing but still ends the attempt, so the timeout popup will
        /// not appear afterwards.
        /// </summary>
        private void OnConnectionTypeChanged(object sender, ConnectionTypeEventArgs e)
        {
            ArtLog.I(string.Format("{0}", e.ConnectionType));

            if (e.ConnectionType != ConnectionType.Disconnected)
            {
                ShowConnectionPopup(true);
            }

            FinishConnection();
        }

        /// <summary>
        /// Runs when the 10-second timer expires. If no connection event has ended the attempt, it
        /// opens a new NetworkErrorPopup with exit handling and an explicit CommonError, so no
        /// probe runs.
        /// </summary>
        private bool OnNetworkConnectingTimeTicked(object sender, Timer.TickEventArgs e)
        {
            if (isConnecting)
            {
                NetworkErrorPopup networkErrorPopup = new NetworkErrorPopup(true, NetworkErrorType.CommonError);
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, networkErrorPopup));

                FinishConnection();
            }
            // Returning false stops the timer from ticking again.
            return false;
        }
    }
}
