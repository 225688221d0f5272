/*
 * Drives a TIM service named "mirroring" that advertises and scans for mobile devices, then either
 * reports each found device to subscribers or, in background mode, starts a connection to the one
 * device whose unique ID matches a stored target. PreInitialize must create the service before
 * Initialize subscribes the handlers, and Terminate removes them. The fields scanState,
 * backgroundScan and connectAddress are shared by every method. They decide whether Start and Stop
 * halt a running scan, how found devices are routed and which KPI launch type is sent when the
 * service reports a connection result.
 */
using MSView.Controls.Common;
using static MSView.Controls.KPI.KPIData;
using static MSView.Controls.KPI.KPIManager;
using Newtonsoft.Json;
using System;
using Tizen.TV.Connectivity.TIM;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.Mobile
{
    public class ReversedMirroringControl : Singleton<ReversedMirroringControl>
    {
        public delegate void DeviceFoundEvent(string deviceName, string deviceAddress, string deviceUniqueID);
        public event DeviceFoundEvent OnDeviceFoundEvent;

        public delegate void RequestResultEvent(string result);
        public event RequestResultEvent OnRequestResultEvent;

        /// <summary>
        /// Null until PreInitialize succeeds, and every other member uses it without a null check,
        /// so PreInitialize has to run first.
        /// </summary>
        private TIMService timService = null;

        /// <summary>
        /// Follows the state reported by the service, except that RequestInitiating sets Connecting
        /// itself to block repeat requests until the service reports another state.
        /// </summary>
        State scanState = State.None;
        /// <summary>
        /// When true, found devices are not raised to subscribers but only matched against
        /// connectAddress. GetKPITIMLaunchType also reads it when a result arrives.
        /// </summary>
        bool backgroundScan = false;
        /// <summary>
        /// Holds a device unique ID, not a network address, and that ID is what
        /// GetConnectedDeviceID returns.
        /// </summary>
        string connectAddress = string.Empty;

        public void PreInitialize()
        {
            FSLogger.Info("MSprofileMajor0 ReversedMirroringControl START");
            try
            {
                timService = new TIMService();
                timService.CreateService("mirroring");
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            FSLogger.Info("MSprofileMajor0 ReversedMirroringControl END");
        }

        /// <summary>
        /// Destroys the service only if PreInitialize got as far as creating it.
        /// </summary>
        ~ReversedMirroringControl()
        {
            timService?.DestroyService();
        }

        public void Initialize()
        {
            FSLogger.Info();
            try
            {
                // Each call adds another subscription, so calling Initialize twice without
                // Terminate makes every handler run twice per event.
                timService.StateChagnedEvent += OnStateShcnaed;
                timService.DeviceFoundEvent += OnDeviceFound;
                timService.RequestInitiatingResultEvent += OnRequestResult;
                backgroundScan = false;
                connectAddress = string.Empty;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public void Terminate()
        {
            FSLogger.Info();
            timService.RequestInitiatingResultEvent -= OnRequestResult;
            timService.DeviceFoundEvent -= OnDeviceFound;
            timService.StateChagnedEvent -= OnStateShcnaed;
        }

        public void Start()
        {
            FSLogger.Error("StartTest");
            try
            {
                // A scan already in progress is stopped first, so a second Start call restarts it.
                if (scanState == State.Scanning)
                {
                    timService.StopScan();
                    timService.StopAdvertise();
                }

                timService.StartAdevertise(AdvInterval.Scan);
                timService.StartScan();
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public void Stop()
        {
            FSLogger.Error("StopTest");
            try
            {
                if (scanState == State.Scanning)
                {
                    timService.StopScan();
                    timService.StopAdvertise();
                }
                // Clearing background mode sends later found devices to OnDeviceFoundEvent again.
                backgroundScan = false;
                connectAddress = string.Empty;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public void RequestScanAndInitiating(string uniqueID)
        {
            // Stop resets backgroundScan and connectAddress, so the target must be set after Stop
            // and before Start. Setting it earlier would be wiped out.
            Stop();
            connectAddress = uniqueID;
            backgroundScan = true;
            Start();

        }

        public void RequestInitiating(string deviceAddress, string uniqueID = "")
        {
            // While Connecting, calls are ignored, which keeps repeated discoveries of the same
            // device from sending several requests.
            if (scanState != State.Connecting)
            {
                scanState = State.Connecting;
                // The default "" clears any stored target when the caller passes no unique ID.
                connectAddress = uniqueID;
                string extradata;
                // When the mirroring app entry carries a deeplink, it goes along as extra data;
                // otherwise the request has none.
                if (GetExtradata(out extradata))
                {
                    FSLogger.Error("RequestInitiating DeviceAddress : " + deviceAddress+ ", : " + extradata);
                    timService.RequestInitiating(deviceAddress, extradata);
                }
                else
                {
                    FSLogger.Error("RequestInitiating DeviceAddress : " + deviceAddress);
                    timService.RequestInitiating(deviceAddress);
                }
            }
        }

        public string GetConnectedDeviceID()
        {
            return connectAddress;
        }

        private bool GetExtradata(out string extradata)
        {
            extradata = string.Empty;
            // Returns false with an empty string when no entry has that app_id or its deeplink is
            // null or empty.
            MVLaunchAppInfo appInfo = Singleton<MVInfoController>.GetInstance().GetMVLaunchData().app_list.Find(x => (x).app_id == "org.tizen.ScreenMirroring-app-tv");
            if (appInfo != null && !String.IsNullOrEmpty(appInfo.deeplink))
            {
                extradata = appInfo.deeplink;
                return true;
            }
            else
                return false;
        }

        private void OnStateShcnaed(object sender, StateChangedEventArgs arg)
        {
            try
            {
                FSLogger.Info(string.Format("state changed to {0}", arg.State.ToString()));
                scanState = arg.State;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        private void OnDeviceFound(object sender, DeviceFoundEventArgs arg)
        {
            try
            {
                FSLogger.Error(string.Format("Name : {0}, Address : {1}, UniqueID : {2}, ExtraData : {3}, RSSI : {4}",
                    arg.DeviceInfo.Name, arg.DeviceInfo.Address, arg.DeviceInfo.UniqueID, arg.DeviceInfo.ExtraData, arg.DeviceInfo.RSSI));
                // In background mode, a device whose UniqueID differs from connectAddress is
                // neither connected nor reported.
                if (backgroundScan)
                {
                    if (connectAddress == arg.DeviceInfo.UniqueID)
                    {
                        FSLogger.Error("find device by UniqueID " + connectAddress + " during BackgroundRetry");
                        RequestInitiating(arg.DeviceInfo.Address, arg.DeviceInfo.UniqueID);
                    }
                }
                else
                {
                    OnDeviceFoundEvent?.Invoke(arg.DeviceInfo.Name, arg.DeviceInfo.Address, arg.DeviceInfo.UniqueID);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        private void OnRequestResult(object sender, RequestIntiatingResultEventArgs arg)
        {
            try
            {
                FSLogger.Info(string.Format("Result to {0}", arg.Result.ToString()));
                // The enum's name text is what subscribers and the KPI check receive.
                String resultString = arg.Result.ToString();
                OnRequestResultEvent?.Invoke(resultString);
                SendKPIConnectTIM(resultString);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }

        }

        private void SendKPIConnectTIM(string result)
        {
            FSLogger.Info();
            KPITIMLaunchType kpiTIMLaunchType = GetKPITIMLaunchType();
            // Only the exact text "Success" counts as success, and any other result name is sent
            // as FAIL.
            if (result == "Success")
            {
                API.ConnectTIM(kpiTIMLaunchType, KPIConnectStatus.SUCCESS);
            }
            else
            {
                API.ConnectTIM(kpiTIMLaunchType, KPIConnectStatus.FAIL);
            }
        }

        private KPITIMLaunchType GetKPITIMLaunchType()
        {
            KPITIMLaunchType kpiTIMLaunchType = KPITIMLaunchType.NONE;
            // Reads backgroundScan at the moment the result arrives, not when the request was
            // sent. For example, a Stop between request and result turns a background connection
            // into CONTEXTUAL_MENU.
            if (backgroundScan)
            {
                if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy == MVLaunchBy.MMO)
                {
                    kpiTIMLaunchType = KPITIMLaunchType.MMO;
                }
                else
                {
                    // For a launch not made by MMO, saved data such as {"index":"100"} gives
                    // PREVIEW_RECENT. Any other index, or a null deserialized object, gives
                    // PREVIEW_PRESET_OR_SAVED.
                    MVLaunchSavedInfo savedInfo = JsonConvert.DeserializeObject<MVLaunchSavedInfo>(Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchData);
                    if (savedInfo != null && savedInfo.index == "100")
                    {
                        kpiTIMLaunchType = KPITIMLaunchType.PREVIEW_RECENT;
                    }
                    else
                    {
                        kpiTIMLaunchType = KPITIMLaunchType.PREVIEW_PRESET_OR_SAVED;
                    }
                }
            }
            else
            {
                kpiTIMLaunchType = KPITIMLaunchType.CONTEXTUAL_MENU;
            }
            return kpiTIMLaunchType;
        }

    }
}
