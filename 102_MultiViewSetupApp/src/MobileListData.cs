/*
 * Finds nearby mobile devices for mirroring by checking live TIM scan results against the
 * registered-device list from Rdm, and reports scan start, scan stop and each matching device
 * through OnMobileListEventCB. StartScan reloads the registered list, starts advertising and
 * scanning, and arms a 15-second timer that calls StopScan once. Only TIM state-change callbacks
 * and RequestInitiating write scanState. StopScan acts only while scanState is Scanning, so a stop
 * issued before TIM reports that state does nothing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using Rdm = Tizen.TV.Service.Rdm.Rdm;
using TIMService = Tizen.TV.Connectivity.TIM.TIMService;
using State = Tizen.TV.Connectivity.TIM.State;
using AdvInterval = Tizen.TV.Connectivity.TIM.AdvInterval;
using STimer = Tizen.NUI.Timer;
using STimerTickEventArgs = Tizen.NUI.Timer.TickEventArgs;


namespace MultiViewSetupApp
{
    internal class MobileListData : Tizen.TV.Service.CoBA.Common.Singleton<MobileListData>
    {
        public delegate void MobileListEventCB(MobileListDataEvent e, MobileItemData mobileItem = null);

        public event MobileListEventCB OnMobileListEventCB;

        /// <summary>
        /// Holds the mirroring_Id values of registered devices. It is cleared before each reload,
        /// so a failed reload leaves it empty or partly filled.
        /// </summary>
        private List<string> rdmList = null;

        private TIMService timService = null;
        /// <summary>
        /// Starts as Idle and then mirrors the last state TIM reported, except for the Connecting
        /// value set by RequestInitiating.
        /// </summary>
        private State scanState = State.Idle;
        private STimer connectMobileScanTimer = null;

        private MobileListData()
        {
            Initiallize();
        }

        /// <summary>
        /// The two try blocks are separate, so a CreateService failure is logged and the handlers
        /// are still attached to the constructed service. If the constructor itself throws,
        /// timService stays null and the second block logs that exception instead.
        /// </summary>
        private void Initiallize()
        {
            FSLogger.Error("TIMService START");
            rdmList = new List<string>();
            try
            {
                timService = new TIMService();
                timService.CreateService("mirroring");
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            FSLogger.Error("TIMService END");

            try
            {
                timService.StateChagnedEvent += OnStateShcnaed;
                timService.DeviceFoundEvent += OnDeviceFound;
            }
            catch (Exception e2)
            {
                FSLogger.Error(e2.ToString());
            }
        }

        /// <summary>
        /// Each query is bracketed by Rdm.Initialize and Rdm.Finalize. The shared list object
        /// itself is returned, so a caller's reference reflects later reloads.
        /// </summary>
        public List<string> GetRdmList()
        {
            Rdm.Initialize();
            GetRDMList();
            Rdm.Finalize();
            return rdmList;
        }

        public void RequestInitiating(string deviceAddress)
        {
            FSLogger.Error("RequestInitiating DeviceAddress : " + deviceAddress);

            // Connecting is set before TIM reports anything, so a second request made before the
            // state-change callback arrives is ignored.
            if (scanState != State.Connecting)
            {
                scanState = State.Connecting;
                timService.RequestInitiating(deviceAddress);
            }
        }

        /// <summary>
        /// Restarting also replaces the timeout timer, so the 15-second window counts from the
        /// refresh.
        /// </summary>
        public void Refresh()
        {
            FSLogger.Error("Refresh");

            StopScan();
            StartScan();
        }

        public void StartScan()
        {
            FSLogger.Error("StartScan");
            GetRdmList();

            try
            {
                // Advertising starts before scanning. If any step throws, the remaining steps and
                // the ScanStart event are skipped.
                timService.StartAdevertise(AdvInterval.Default);
                timService.StartScan();
                StartScanTimer();

                OnMobileListEventCB?.Invoke(MobileListDataEvent.ScanStart);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }

        }

        public void StopScan()
        {
            FSLogger.Error("StopScan");

            if (scanState == State.Scanning)
            {
                timService.StopScan();
                timService.StopAdvertise();

                OnMobileListEventCB?.Invoke(MobileListDataEvent.ScanStop);
            }


        }

        private void StartScanTimer()
        {
            // The old timer is unhooked, stopped and disposed first, so only one timeout is ever
            // pending. For example, a Refresh 10 s into a scan moves the stop to 15 s after the
            // Refresh.
            if (connectMobileScanTimer != null)
            {
                connectMobileScanTimer.Tick -= OnMobileScanTimerCB;
                connectMobileScanTimer.Stop();
                connectMobileScanTimer.Dispose();
            }
            connectMobileScanTimer = new STimer(15000);
            connectMobileScanTimer.Tick += OnMobileScanTimerCB;
            connectMobileScanTimer.Start();

            FSLogger.Error($"StartScanTimer Timeout:{15000}");

        }
        private bool OnMobileScanTimerCB(object source, STimerTickEventArgs e)
        {
            FSLogger.Error("OnMobileScanTimerCB Timeout");

            StopScan();

            // Returning false ends the NUI timer after this tick, so the timeout fires once per
            // StartScanTimer.
            return false;
        }

        private void OnDeviceFound(object sender, Tizen.TV.Connectivity.TIM.DeviceFoundEventArgs arg)
        {
            try
            {
                FSLogger.Info($"Name : {arg.DeviceInfo.Name}, Address : {arg.DeviceInfo.Address}, UniqueID : {arg.DeviceInfo.UniqueID}, ExtraData : {arg.DeviceInfo.ExtraData}, RSSI : {arg.DeviceInfo.RSSI}");

                // Devices not in the registered list are dropped without an event. The scan's
                // Address becomes deviceID and is later used by RequestInitiating.
                if (rdmList.Contains(arg.DeviceInfo.UniqueID))
                {
                    MobileItemData mobileItem = new MobileItemData();
                    mobileItem.deviceID = arg.DeviceInfo.Address;
                    mobileItem.realTitle = arg.DeviceInfo.Name;
                    mobileItem.deviceUniqueID = arg.DeviceInfo.UniqueID;

                    // Fire the event
                    OnMobileListEventCB?.Invoke(MobileListDataEvent.DeviceFound, mobileItem);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        private void OnStateShcnaed(object sender, Tizen.TV.Connectivity.TIM.StateChangedEventArgs arg)
        {
            try
            {
                FSLogger.Info($"state changed to {arg.State.ToString()}");
                scanState = arg.State;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        private void GetRDMList()
        {
            rdmList.Clear();
            try
            {
                string ret = null;
                int result = 0;

                Rdm.GetList(out ret, out result);

                FSLogger.Info("GetRDMList GetList : " + ret);

                // Expects a JSON array whose elements each hold Device.mirroring_Id. A missing id
                // adds null. A missing Device object or a non-object element throws, which stops
                // the loop with the ids read so far kept.
                JArray rdmArray = JArray.Parse(ret);

                foreach (JObject rdm in rdmArray)
                {
                    FSLogger.Info("DeviceName : " + rdm["Device"]["devname"]?.ToString() +
                                  " : " + rdm["Device"]["mirroring_Id"]?.ToString());
                    rdmList.Add(rdm["Device"]["mirroring_Id"]?.ToString());
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }
    }
}
