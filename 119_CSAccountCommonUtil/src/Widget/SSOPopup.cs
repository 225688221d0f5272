/*
 * Shows network-related error popups and a short toast message on the TV. SSOPopupUtil maps each
 * NetworkStatusForErrorPopup value to an INetErrPopup handler that its static constructor builds.
 * ShowPopup sends a status to its handler and falls back to the not-connected popup for unmapped
 * values. WirelessSettingOff offers to turn Wi-Fi on, shows an SSOToastPopup while connecting, and
 * listens to WiFiManager state changes to update that toast or fall back to the not-connected
 * popup. HandleNetworkError picks which popup to show from the gateway state and a manual network
 * check. SSOToastPopup sits on its own window layer and closes itself after 3 seconds or on a key
 * press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX.Component;
using Tizen.Network.WiFi;
using Tizen.Applications;

using Tizen.TV.FLUX;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using View = Tizen.NUI.BaseComponents.View;
using Window = Tizen.NUI.Window;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace CSAccount.Common_Util.Widget
{
    using MyAccountTextResources = MyAccountTextResources.MyAccountTextResources;

    public class WirelessSettingOff : INetErrPopup
    {
        /// <summary>
        /// Static so the static state-change handler can reach the toast made by the latest Connect
        /// click. Each click overwrites it with a new toast.
        /// </summary>
        private static SSOToastPopup toastPopup;
        /// <summary>
        /// Kept statically so that, after a failed connection, the state-change handler can pass
        /// the caller's callback on to the fallback popup. Each ShowNetErrPopup call overwrites it.
        /// </summary>
        private static PopupAction exitCallBack;

        /// <summary>
        /// Show network error popup
        /// </summary>
        public void ShowNetErrPopup(PopupAction exitCB = null)
        {
            SSOLogger.Start();
            exitCallBack = exitCB;

            PopupView pv = new PopupView();
            pv.TitleText = MyAccountTextResources.Resources.TV_SID_CBJAN_NO_WIFI_CONNECTION;
            pv.MessageText = MyAccountTextResources.Resources.COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE;
            pv.ButtonText = new string[] { MyAccountTextResources.Resources.TV_SID_CONNECT, MyAccountTextResources.Resources.SID_CANCEL };
            pv.NeedAutoHide = false;
            pv.Type = PopupType.WirelessDisconnet;
            // Button1 is Connect. The caller's callback runs before Wi-Fi is switched on, so the
            // caller sees the click first. Any other back type only logs and forwards to the
            // callback.
            pv.PopupBackEvent = delegate (PopupBackEventType backType, PopupView popupInfo)
                {
                    if (backType == PopupBackEventType.Button1Click)
                    {
                        SSOLogger.Info("backType : " + backType.ToString());
                        exitCB?.Invoke(backType, popupInfo);

                        // This turns Wi-Fi on through a reflected TVConnection call. It then
                        // subscribes to state changes, so the toast below can report the outcome.
                        // The handler unsubscribes itself on Connected, Failure and
                        // Disconnected.
                        SSOUtil.ReflectMethodInvoke("Tizen.TV.Network.TVConnection", "Tizen.TV.Network.TVConnection.WifiAPIs", "SetWifiState", null, new object[] { true });
                        // Removing before adding keeps at most one subscription when Connect is
                        // clicked more than once. Removing a handler that is not attached does
                        // nothing.
                        WiFiManager.ConnectionStateChanged -= OnWifiConnectionStateChangedCB;
                        WiFiManager.ConnectionStateChanged += OnWifiConnectionStateChangedCB;
                        // The connecting toast closes by itself 3000 ms after ShowPopup unless a
                        // state change replaces its message first.
                        toastPopup = new SSOToastPopup("P_PopupToast_01");
                        toastPopup.ShowPopup(MyAccountTextResources.Resources.TV_SID_CBJAN_CONNECTING_WIFI_NW);
                        return;
                    }
                    SSOLogger.Info("backType : " + backType.ToString());

                    exitCB?.Invoke(backType, popupInfo);
                 };
            pv.CreatePopup();
            SSOLogger.End();
        }

        /// <summary>
        /// Event Handle after wifi connetion state changed.
        /// </summary>
        /// <param name="e">ConnectionStateChangedEventArgs paramter.</param>
        private static void OnWifiConnectionStateChangedCB(object sender, ConnectionStateChangedEventArgs e)
        {
            SSOLogger.Start();

            try
            {
                // Connected reuses the same toast for the success text. Hide here is the base
                // hide, not HidePopup, which would dispose the toast and its layer. States other
                // than the three handled ones, such as an intermediate connecting state, leave the
                // handler subscribed.
                if (e.State == WiFiConnectionState.Connected)
                {
                    SSOLogger.Info("WiFi Connected...");
                    toastPopup?.Hide();
                    toastPopup?.ShowPopup(MyAccountTextResources.Resources.TV_SID_CONNECTED_POINT);
                    WiFiManager.ConnectionStateChanged -= OnWifiConnectionStateChangedCB;
                }
                else if (e.State == WiFiConnectionState.Failure || e.State == WiFiConnectionState.Disconnected)
                {
                    // The handler unsubscribes first so that a later state change cannot stack a
                    // second fallback popup. It then closes and disposes the toast and shows the
                    // not-connected popup with the saved callback.
                    WiFiManager.ConnectionStateChanged -= OnWifiConnectionStateChangedCB;
                    toastPopup?.HidePopup();
                    SSOPopupUtil.ShowNetworkNotConnectionPopup(exitCallBack);
                }
            }
            catch(Exception ex)
            {
                // Errors are only logged, so nothing thrown here propagates back into the
                // WiFiManager event.
                SSOLogger.Err(ex.Message);
            }

            SSOLogger.End();
        }
    }

    public class SSOPopupUtil
    {
        #region Public Method
        /// <summary>
        /// Generic "try again later" error popup with a single OK button and no close callback.
        /// </summary>
        public static void ShowCommonErrPopup()
        {
            SSOLogger.Start();
            PopupView pv = new PopupView(PopupLevel.Error);
            pv.MessageText = MyAccountTextResources.Resources.COM_TV_SID_TRY_AGAIN_LATER;
            pv.ButtonText = new string[] { MyAccountTextResources.Resources.SID_OK };
            pv.CreatePopup();
            SSOLogger.End();
        }
        #endregion

        #region Error PopUp
        /// <summary>
        /// A status with no registered handler, for example None, goes straight to the
        /// not-connected popup with the same callback.
        /// </summary>
        public static void ShowPopup(NetworkStatusForErrorPopup state, PopupAction exitCB = null)
        {
            SSOLogger.Start();
            if (netErrDIc.ContainsKey(state))
            {
                SSOLogger.Err(state.ToString() + " key exist!");
                netErrDIc[state].ShowNetErrPopup(exitCB);
            }
            else
            {
                ShowNetworkNotConnectionPopup(exitCB);
            }
            SSOLogger.End();
        }

        /// <summary>
        /// Filled once by the static constructor with three entries, one per handled status. The
        /// handler instances are shared by every ShowPopup call.
        /// </summary>
        private static readonly Dictionary<NetworkStatusForErrorPopup, INetErrPopup> netErrDIc = new Dictionary<NetworkStatusForErrorPopup, INetErrPopup>();
        /// <summary>
        /// Runs once before the first use of any static member, so the map is ready before
        /// ShowPopup reads it. Add would throw on a repeated key, but the three keys here differ.
        /// </summary>
        static SSOPopupUtil()
        {
            SSOLogger.Start();
            netErrDIc.Add(NetworkStatusForErrorPopup.NetworkNotConnection, new NetworkNotConnectionPopup());
            netErrDIc.Add(NetworkStatusForErrorPopup.WirelessSettingOff, new WirelessSettingOff());
            netErrDIc.Add(NetworkStatusForErrorPopup.WirelessSetupInfoLess, new WirelessSetupInfoLess());
        }

        /// <summary>
        /// Devices whose SID contains "ARK" get their own message. Other devices get the generic
        /// message, with "{0}" replaced by the device type through Replace rather than
        /// string.Format, so a template without the placeholder is returned unchanged. An empty or
        /// null resource is returned as it is.
        /// </summary>
        public static string GetNetworkNotConnectedGuideText()
        {
            SSOLogger.Start();
            string guideText = string.Empty;
            string deviceIdStr = SSOUtil.GetDeviceSid();
            string OdsseyArk = "ARK";
            if (deviceIdStr.Contains(OdsseyArk))
            {
                SSOLogger.Info("Product : " + OdsseyArk);
                guideText = MyAccountTextResources.Resources.REP_DEVICE_ODYSSEY_ARK_SID_PRINCIPLE_UNABLE_CONNECT_TO_NETWORK_MSSG;
            }
            else
            {
                guideText = MyAccountTextResources.Resources.PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG;
                if(!string.IsNullOrEmpty(guideText) )
                {
                    guideText = guideText.Replace("{0}", SSOUtil.GetDeviceType());
                }
            }
            return guideText;
        }

        /// <summary>
        /// When the app was launched by the setup wizard, the server-maintenance popup is shown
        /// instead and nothing below runs. Otherwise the user gets Troubleshoot and Cancel buttons,
        /// and the popup stays until a button or back is used.
        /// </summary>
        public static void ShowNetworkNotConnectionPopup(PopupAction errorPopupExitAction = null)
        {
            SSOLogger.Start();
            if (SSOUtil.IsLaunchByWizard() == true)
            {
                SSOLogger.Err("Show Server UnderMaint when in Wizard if network failed");
                ShowServerUnderMaintancePopup(errorPopupExitAction);
                return;
            }

            PopupView pv = new PopupView(PopupLevel.Error);
            pv.MessageText = GetNetworkNotConnectedGuideText();
            pv.ButtonText = new string[] { MyAccountTextResources.Resources.COM_TV_SID_TROUBLESHOOT, MyAccountTextResources.Resources.SID_CANCEL };
            pv.NeedAutoHide = false;
            pv.Type = PopupType.InternetError;
            pv.PopupBackEvent = delegate (PopupBackEventType backType, PopupView popupInfo)
            {
                if (PopupBack.IsButton1Click(backType))
                {
                    try
                    {
                        // Troubleshoot sends a launch request for the connection-test app by id.
                        // The caller's callback runs only if the request does not throw. On
                        // failure, a generic error popup replaces it and the callback is never
                        // invoked.
                        AppControl temp = new AppControl();
                        temp.ApplicationId = "org.tizen.smarthub-connection-test";
                        AppControl.SendLaunchRequest(temp);
                        errorPopupExitAction?.Invoke(backType, popupInfo);
                    }
                    catch(Exception ex)
                    {
                        SSOLogger.Err("Exception: " + ex.Message);
                        PopupView pvErr = new PopupView(PopupLevel.Error);
                        pvErr.MessageText = MyAccountTextResources.Resources.COM_TV_SID_TRY_AGAIN_LATER;
                        pvErr.ButtonText = new string[] { MyAccountTextResources.Resources.SID_OK };
                        pvErr.CreatePopup();
                    }
                }
                else
                {
                    SSOLogger.Info("close network error popup");
                    errorPopupExitAction?.Invoke(backType, popupInfo);
                }
            };
            pv.CreatePopup();
        }

        /// <summary>
        /// With a non-empty access token, the maintenance message is shown as it is. Without one,
        /// an unable-to-connect message is used instead, in a variant for UBD products, and the
        /// code "SSO1000" is filled into its placeholder. The callback becomes the back handler
        /// only when given, so the popup keeps its own default otherwise.
        /// </summary>
        public static void ShowServerUnderMaintancePopup(PopupAction errorPopupExitAction = null)
        {
            SSOLogger.Err("network status is connection but no response");
            string textID = MyAccountTextResources.Resources.COM_TV_SID_SERVER_IS_UNDER_MAINTENANCE_KR_APPS16;
            if (string.IsNullOrEmpty(DeviceInfo.Atoken))
            {
                textID = MyAccountTextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK;
                if (SSOUtil.IsUBDProduct())
                {
                    textID = MyAccountTextResources.Resources.COM_BDP_SID_SSO_LOGIN_MIX_CONNECT_QUAVILOR_SERVER_UHD_BLURAY_PLAYER;
                }

                textID = string.Format(textID, "SSO1000");
            }

            PopupView pv = new PopupView(PopupLevel.Error);
            pv.MessageText = textID;
            pv.ButtonText = new string[] { MyAccountTextResources.Resources.SID_OK };
            if (errorPopupExitAction != null)
            {
                pv.PopupBackEvent = errorPopupExitAction;
            }
            pv.CreatePopup();
        }

        /// <summary>
        /// Error 116 without an access token gets a reset-instructions message with no code. Any
        /// other case formats the error number into the server message: for example, 116 with a
        /// token present, or 404 in any case, shows "116" or "404" in the text.
        /// </summary>
        public static void ShowClientErrorPopup(int error, PopupAction errorPopupExitAction = null)
        {
            string textID;
            if (error == 116 && string.IsNullOrEmpty(DeviceInfo.Atoken))
            {
                textID = MyAccountTextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH;
            }
            else
            {
                textID = MyAccountTextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK;
                if (SSOUtil.IsUBDProduct())
                {
                    textID = MyAccountTextResources.Resources.COM_BDP_SID_SSO_LOGIN_MIX_CONNECT_QUAVILOR_SERVER_UHD_BLURAY_PLAYER;
                }

                textID = string.Format(textID, Convert.ToString(error));
            }

            PopupView pv = new PopupView(PopupLevel.Error);
            pv.MessageText = textID;
            pv.ButtonText = new string[] { MyAccountTextResources.Resources.SID_OK };
            pv.NeedAutoHide = false;
            if (errorPopupExitAction != null)
            {
                pv.PopupBackEvent = errorPopupExitAction;
                // The same callback is also registered to run when the popup closes after an
                // auto-hide.
                pv.CloseHandlerAfterAutoHide = errorPopupExitAction;
            }
            pv.CreatePopup();
        }

        /// <summary>
        /// Do not use this API when use popup from WizardSetupProgress paradigm.
        /// </summary>
        /// <param name="focusItem"></param>
        /// <param name="verificationCB"></param>
        public static void HandleNetworkError(object focusItem = null, PopupAction verificationCB = null)
        {
            // The default callback returns focus to focusItem, when it is a View, once a popup
            // closes. It skips this when the closing popup is the InternetError one closed by
            // Button1, because the troubleshoot app is launching. A callback passed in replaces
            // this behaviour entirely.
            SSOLogger.Start();
            // set default check if not provide
            if (verificationCB == null)
            {
                SSOLogger.Info("Set default NetworkCB for focus view");
                verificationCB = (bt, info) =>
                {
                    SSOLogger.Start($"{bt}, {info.Type}");
                    if (info != null && info.Type == PopupType.InternetError && bt == PopupBackEventType.Button1Click)
                    {
                        SSOLogger.Info("try to launch network setting, no need set focus again");
                        return;
                    }

                    if (focusItem is View view)
                    {
                        SSOLogger.Info("Set focus when popup close");
                        FocusManager.Instance.SetCurrentFocusView(view);
                    }
                };
            }

            // With the gateway reachable, a loading view covers the asynchronous manual check and
            // is hidden in its completion. A result of None means the network looks fine, so the
            // failure is treated as server-side and the maintenance popup is shown.
            if (NetworkSetting.GatewayState)
            {
                SSOLoading.ShowLoadingView();
                NetworkSetting.Instance.ManualCheckNetwork(() =>
                {
                    SSOLoading.HideLoadingView();
                    var result = NetworkSetting.Instance.GetTypeForOffLine();
                    SSOLogger.Info($"after manual check, network status is {result}");

                    if (result != NetworkStatusForErrorPopup.None)
                    {
                        ShowPopup(result, verificationCB);
                    }
                    else
                    {
                        ShowServerUnderMaintancePopup(verificationCB);
                    }
                });
            }
            else
            {
                // show connection checker
                SSOLoading.HideLoadingView();
                // Gateway unreachable: any loading view a caller left up is hidden, and the
                // not-connected popup with its troubleshoot option is shown.
                SSOLogger.Err("launch connection checker popup if gateway failed");
                ShowNetworkNotConnectionPopup(verificationCB);
            }
        }
        #endregion
    }

    /// <summary>
    /// Toast shown on a dedicated layer that is created with it. Each instance is single-use,
    /// because HidePopup disposes both the layer and the toast.
    /// </summary>
    public class SSOToastPopup : Tizen.TV.FLUX.Component.PopupToast
    {
        /// <summary>
        /// Owned by this toast. It is added to the window in the constructor and removed and
        /// disposed in HidePopup.
        /// </summary>
        private readonly Layer layer;
        private readonly SSOTimer autoHidePopupTimer = new SSOTimer();

        public SSOToastPopup(string preset = "P_PopupToast_01") : base(preset)
        {
            SSOLogger.Start();
            layer = new Layer
            {
                Name = "Toast Popup Layer"
            };
            // Asks the layer, through a reflected call, to consume touch input, so touches do not
            // reach views beneath the toast.
            SSOUtil.ReflectMethodInvoke("Tizen.NUI", "Tizen.NUI.Layer", "SetTouchConsumed", layer, new object[] { true });
            Window.Instance.AddLayer(layer);
            SSOLogger.End();
        }

        /// <summary>
        /// Detaches the key handler and stops the auto-hide timer before base disposal, so neither
        /// can call into a disposed toast. Errors are logged and not rethrown.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            SSOLogger.Start();
            try
            {
                KeyEvent -= SSOToastPopup_KeyEvent;
                autoHidePopupTimer.Stop(AutoHidePopupTimer);
                base.Dispose(type);
            }
            catch(Exception e)
            {
                SSOLogger.Err(e.Message);
            }
            SSOLogger.End();
        }

        /// <summary>
        /// Any key-down closes the toast. Both branches return true, so every key event is reported
        /// as consumed.
        /// </summary>
        private bool SSOToastPopup_KeyEvent(object source, KeyEventArgs e)
        {
            SSOLogger.Start();
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                HidePopup();
                SSOLogger.End();
                return true;
            }

            SSOLogger.End();
            return true;
        }

        /// <summary>
        /// Timer callback for the 3000 ms started in ShowPopup. It closes the toast, which also
        /// disposes it, then returns false to the timer.
        /// </summary>
        private bool AutoHidePopupTimer(object source, EventArgs e)
        {
            SSOLogger.Start();
            HidePopup();
            SSOLogger.End();
            return false;
        }

        /// <summary>
        /// Centers the toast in its layer, adds it, shows it and lays it out, starts the 3000 ms
        /// auto-hide timer, then reads the message aloud through TTS. Exceptions are logged, so a
        /// failed show leaves no error for the caller.
        /// </summary>
        public void ShowPopup(string strText)
        {
            SSOLogger.Start();
            try
            {
                this.Name = "ToastPopup";
                this.MessageText = strText;
                this.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                this.PositionUsesPivotPoint = true;
                this.PivotPoint = Tizen.NUI.PivotPoint.Center;
                this.Focusable = true;

                layer.Add(this);
                Show();
                UpdateLayout();
                autoHidePopupTimer.Start(3000u, AutoHidePopupTimer);

                TtsWrapper.GetInstance().Play(this.MessageText, false);
            }
            catch(Exception e)
            {
                SSOLogger.Err(e.Message);
            }
            SSOLogger.End();
        }

        /// <summary>
        /// The order matters: hide, stop the timer, detach from the layer, remove the layer from
        /// the window and dispose it, then dispose the toast. After this the instance must not be
        /// shown again. The End log is written only when no exception occurs.
        /// </summary>
        public void HidePopup()
        {
            SSOLogger.Start();
            try
            {
                this.Hide();
                autoHidePopupTimer.Stop(AutoHidePopupTimer);
                if (layer != null)
                {
                    layer.Remove(this);
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                }
                this.Dispose();
                SSOLogger.End();
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }
        }
    }
}
