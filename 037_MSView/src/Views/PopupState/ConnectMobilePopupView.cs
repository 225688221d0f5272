/*
 * Runs the popup that lets the user pick a mobile device to connect for reversed mirroring. Show
 * initializes Rdm and reads its device list, a JSON array from which the mirroring ids are kept.
 * If the list has entries, Show builds a ConnectMobileView in the popup root and starts the shared
 * ReversedMirroringControl scan. Otherwise it shows a one-button alert instead. Found devices
 * reach the view only when their unique id is in that list. A "Success" result, button 1, the Back
 * key, a change to the CSFS app and dismissing the alert end the popup by raising OnFinish with
 * PopupType. Hide stops the scan and disposes the view, while Destroy finalizes Rdm.
 */
using MSView.Common;
using MSView.Controls.Common;
using MSView.Controls.Mobile;
using MSView.Controls.StateChange;
using MSView.Models;
using MSView.Models.Multiview;
using MSView.TextResource;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Rdm;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace MSView.Views.PopupState
{
    class ConnectMobilePopupView : IPopupViewControl
    {
        public PopupType PopupType { get; set; } = PopupType.ConnectMobile;
        public PopupRootLayout PopupRoot { get; set; } = new PopupRootLayout(Singleton<MSWindowLayer>.GetInstance().GetLayer(MSWindowLayer.MSLayerType.Popup), LayoutTypes.INACTIVE);
        public event PopupFinishEvent OnFinish;

        private ConnectMobileView connectMobileView = null;
        private AlertView alertPopup = null;

        /// <summary>
        /// Set to true each time the view is created and cleared by the first Up or Down key press;
        /// it is passed along with every button focus change.
        /// </summary>
        private bool isFirstEnter = true;

        /// <summary>
        /// Formatted once with the fixed version text "3.1" and used only inside the no-device
        /// alert message.
        /// </summary>
        private string oneUIVersion = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAOCT_ONE_UI_VERSION, "3.1");
        private string popupTitle = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_CONNECT_A, TextResource.TextResource.Resources.COM_IDWS_MOIP_MOBILE_KR_MO);

        /// <summary>
        /// Holds the mirroring_Id values read from Rdm and acts as the filter for devices reported
        /// by the scan; an entry can be null when a device object lacks that key.
        /// </summary>
        private List<string> rdmList = new List<string>();

        #region IPopupViewControl
        /// <summary>
        /// Clears the filter list and finalizes Rdm, which Show initialized, before disposing the
        /// popup root.
        /// </summary>
        public void Destroy()
        {
            rdmList.Clear();
            Rdm.Finalize();
            PopupRoot.Dispose();
        }

        public void Hide()
        {
            // Stops the scan and detaches the scan handlers first, so no device or result
            // callbacks arrive while the view is being removed.
            StopScan();

            PopupRoot.Remove(connectMobileView);
            PopupRoot.Hide();

            // The view is null when Show took the no-device path or Hide already ran, so teardown
            // is skipped then.
            if (connectMobileView != null)
            {
                // Handlers are detached before Dispose so the disposed view can no longer call
                // back into this object.
                connectMobileView.ButtonEvent -= OnButtonEvent;
                ((View)connectMobileView).KeyEvent -= OnKeyEvent;
                connectMobileView.HidePopup();
                connectMobileView.Dispose();
                connectMobileView = null;
            }
        }

        public void Show()
        {
            FSLogger.Error("Show");
            // Rdm must be initialized before GetRDMList asks it for the device list.
            Rdm.Initialize();
            GetRDMList();

            if (rdmList.Count > 0)
            {
                // A repeated Show reuses the existing view and only resets focus to button 0 and
                // restarts the scan.
                if (connectMobileView == null)
                {
                    isFirstEnter = true;
                    connectMobileView = new ConnectMobileView();

                    connectMobileView.ShowPopup();

                    connectMobileView.ButtonEvent += OnButtonEvent;
                    ((View)connectMobileView).KeyEvent += OnKeyEvent;

                    PopupRoot.Add(connectMobileView);
                    PopupRoot.UpdateLayout();
                    PopupRoot.Show();
                }

                FocusManager.Instance.SetCurrentFocusView(connectMobileView);
                connectMobileView.FocusedButtonIndex = 0;

                // StartScan subscribes to the singleton's events on every call, removing any
                // earlier subscription first, so the handlers are registered only once.
                StartScan();
            }
            else
            {
                // In this path the popup root is never shown, and OnFinish is raised only once the
                // alert is dismissed.
                ShowNoRDMListPopup();
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the filter list, e.g. [{"Device":{"devname":"A","mirroring_Id":"x1"}}] yields
        /// ["x1"]. Invalid JSON, a missing "Device" key or a non-object element throws; the
        /// exception is logged and any ids added before the failure stay in the list.
        /// </summary>
        private void GetRDMList()
        {
            rdmList.Clear();

            try
            {
                Rdm.GetList(out string devicesInfo, out int _);
                FSLogger.Info("GetRDMList GetList : " + devicesInfo);
                JArray jObject = JArray.Parse(devicesInfo);
                foreach (JObject jsonChild in jObject)
                {
                    FSLogger.Info("DeviceName : " + jsonChild["Device"]["devname"]?.ToString());
                    rdmList.Add(jsonChild["Device"]["mirroring_Id"]?.ToString());
                }
            }
            catch (System.Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// The message combines the product device SID with the One UI version text; both alert
        /// callbacks lead to HideAlertPopup.
        /// </summary>
        private void ShowNoRDMListPopup()
        {
            FSLogger.Error("ShowNoRDMListPopup : " + CommonConfig.ProductDeviceSid);
            string message = string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CBFEB_TRY_MIRRORING_MOBILE_DEVICE_ONE_UI, CommonConfig.ProductDeviceSid, oneUIVersion);

            alertPopup = new AlertView(AlertType.OneButton, MVMode.ReversedMirroring, popupTitle
                                        , message
                                        , TextResource.TextResource.Resources.COM_SID_OK
                                        , "");

            alertPopup.OnNeedDestoryAlert += OnNeedDestroyAlert;
            alertPopup.OnButton0Clicked += OnButton0Clicked;
        }

        private void OnNeedDestroyAlert()
        {
            FSLogger.Error("OnNeedDestroyAlert");
            HideAlertPopup();
        }

        private void OnButton0Clicked()
        {
            FSLogger.Error("OnButton0Clicked");
            HideAlertPopup();
        }

        public void HideAlertPopup()
        {
            FSLogger.Error("HideAlertPopup");

            // This guard makes a second call harmless: if both the button click and the destroy
            // request arrive, the later one logs and returns without raising OnFinish again.
            if (alertPopup == null)
            {
                FSLogger.Error("AlertPopup is null");
                return;
            }

            alertPopup.OnNeedDestoryAlert -= OnNeedDestroyAlert;
            alertPopup.OnButton0Clicked -= OnButton0Clicked;

            alertPopup.HideAndDispose();
            alertPopup = null;

            OnFinish?.Invoke(PopupType);
        }

        /// <summary>
        /// Because the control is a shared singleton, these handlers stay attached until StopScan
        /// removes them, which Hide does.
        /// </summary>
        private void StartScan()
        {
            Singleton<ReversedMirroringControl>.GetInstance().OnRequestResultEvent -= ConnectMobileView_OnRequestResultEvent;
            Singleton<ReversedMirroringControl>.GetInstance().OnDeviceFoundEvent -= ConnectMobileView_OnDeviceFoundEvent;
            Singleton<ReversedMirroringControl>.GetInstance().OnRequestResultEvent += ConnectMobileView_OnRequestResultEvent;
            Singleton<ReversedMirroringControl>.GetInstance().OnDeviceFoundEvent += ConnectMobileView_OnDeviceFoundEvent;
            Singleton<ReversedMirroringControl>.GetInstance().Start();

            connectMobileView?.StartScan();
        }

        private void StopScan()
        {
            Singleton<ReversedMirroringControl>.GetInstance().Stop();
            Singleton<ReversedMirroringControl>.GetInstance().OnDeviceFoundEvent -= ConnectMobileView_OnDeviceFoundEvent;
            Singleton<ReversedMirroringControl>.GetInstance().OnRequestResultEvent -= ConnectMobileView_OnRequestResultEvent;
        }

        /// <summary>
        /// Restarts the scan with Stop then Start while leaving the event subscriptions in place,
        /// so results keep flowing to this popup.
        /// </summary>
        public void RefreshScan()
        {
            FSLogger.Error("RefreshScan");
            connectMobileView?.RefreshScan();
            Singleton<ReversedMirroringControl>.GetInstance().Stop();
            Singleton<ReversedMirroringControl>.GetInstance().Start();
        }

        private void ConnectMobileView_OnRequestResultEvent(string result)
        {
            // Only the exact string "Success" finishes the popup. Any other result, including
            // null, shows an error toast with duration argument 3, restarts the scan and returns
            // focus to button 0.
            if (result == "Success")
            {
                OnFinish?.Invoke(PopupType);
            }
            else
            {
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_3RDPARTY_UNKNOWN_ERROR_OCCURRED_TRAY, 3);
                RefreshScan();
                connectMobileView?.SetFocus(0);
            }
        }

        private void ConnectMobileView_OnDeviceFoundEvent(string deviceName, string deviceAddress, string deviceUniqueID)
        {
            FSLogger.Info("ConnectMobileView_OnDeviceFoundEvent deviceName : " + deviceName + " deviceAddress : " + deviceAddress);
            // Devices not in the Rdm list are ignored; e.g. with rdmList ["x1"], a device
            // reporting "x2" is never added to the view.
            if (rdmList.Contains(deviceUniqueID))
            {
                connectMobileView?.AddDevice
                (
                    deviceName,
                    deviceAddress,
                    deviceUniqueID
                );
            }
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            FSLogger.Debug($"Focused Button Index : {e.ButtonIndex}, e : {e}");
            // Clicking button 0 rescans and clicking button 1 closes the popup; other indexes are
            // ignored.
            if (e.EventType ==  PopupBase.EventTypes.Clicked)
            {
                if (e.ButtonIndex == 0)
                {
                    RefreshScan();
                }
                else if (e.ButtonIndex == 1)
                {
                    OnFinish?.Invoke(PopupType);
                }
            }
            else if (e.EventType == PopupBase.EventTypes.Focused)
            {
                connectMobileView?.NotifyButtonFocusChanged(e.ButtonIndex, isFirstEnter);
            }
        }

        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            FSLogger.Info($"OnKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}");
            // Only key-down events are handled. Back finishes the popup and returns true to
            // consume the key. Exit requests application exit but still returns false, as Up and
            // Down do.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        OnFinish?.Invoke(PopupType);
                        return true;
                    case "XF86Exit":
                        Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.RETURN_KEY, false);
                        break;
                    case "Up":
                    case "Down":
                        isFirstEnter = false;
                        break;
                }
            }

            return false;
        }

        public void EdenVSUpdate(int preCount, int curCount, string preAppId, string curAppId)
        {
            // Only the current app id is checked; switching to the CSFS app closes this popup.
            if (curAppId == CommonConfig.CSFSAppID)
            {
                OnFinish?.Invoke(PopupType);
            }
        }
    }
}
