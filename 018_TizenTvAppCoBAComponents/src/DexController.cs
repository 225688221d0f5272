/*
 * Connects the TV to a DeX device over TIM, showing progress either through the local popup or
 * through commands sent to the launch_dex_service widget service. ConnectDexDevice either requests
 * initiation at once when an address is known, or scans until TimDeviceFoundCb reports the pending
 * device or the scan timer expires. connectingDexID and stateConnect are the state shared by the
 * connect call, the found callback, the scan timer and the asynchronous initiating result.
 * TimCreateService has to run before a connection attempt, because the two delegates stay null
 * until it stores them. GetRdmList turns the remembered devices from RDM into tablet and phone
 * tiles.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Connectivity.TIM;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Rdm;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Widget.PConScreen;

namespace Tizen.Tv.App.CoBA.Components {
    /// <summary>
    /// Implements ITimer so that the scan timer can call back into OnTimer on this single instance.
    /// </summary>
    public class DexController : ITimer {
        // Singleton
        private static readonly object _lock = new object();
        private static DexController instance;

        /// <summary>
        /// Uses double-checked locking: the second null check inside the lock keeps two threads
        /// that both saw null from creating two controllers.
        /// </summary>
        public static DexController Instance {
            get {
                if (instance == null) {
                    lock (_lock) {
                        if (instance == null) {
                            instance = new DexController();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// The ID of the device being connected. Null or empty means no attempt is pending, and
        /// every path that ends an attempt sets it to "".
        /// </summary>
        public string connectingDexID = null;
        public STATE_CONNECT stateConnect = STATE_CONNECT.STATE_CONNECT_NONE;
        public CSTimer timerScan = null;
        /// <summary>
        /// Reset by ConnectDexDevice once the popup is shown. IsConnectionTimeout measures the
        /// retry window from this point.
        /// </summary>
        public DateTime startTime = DateTime.Now;

        /// <summary>
        /// Static because the static TimDeviceFoundCb uses it to rename devices.
        /// </summary>
        private static RDMController rdmController;
        private TIMController timController;

        /// <summary>
        /// Passed to GetTimer as the length of each scan window.
        /// </summary>
        private static readonly uint TIMER_DELAY = 15000;

        /// <summary>
        /// The normal path is NONE, then FIND while scanning for a device without an address, then
        /// CONNECT while a request is out, then DONE on success. Failures go back to FIND for a
        /// retry or to NONE when giving up.
        /// </summary>
        public enum STATE_CONNECT {
            // when we request connection, we should find the matched device
            STATE_CONNECT_NONE = 0,
            STATE_CONNECT_FIND,
            STATE_CONNECT_CONNECT,
            STATE_CONNECT_DONE
        }

        private CleanDexAddressDelegate CleanDexAddress = null;
        public delegate void CleanDexAddressDelegate(string connectingDexID);

        public delegate bool UpdateDexDataDelegate(string dexID, string address, string name, out string p2pMac);

        /// <summary>
        /// Static so that the static device-found callback can invoke it.
        /// </summary>
        private static UpdateDexDataDelegate UpdateDexData = null;

        private DexController() {
            rdmController = new RDMController();
            timController = new TIMController();
        }

        public void RdmInit(RDMController.RdmUtilStatusCb cb, IntPtr pData, out int pRrdmHandler) {
            rdmController.RdmInit(cb, pData, out pRrdmHandler);
        }

        public void RdmDeinit() {
            rdmController.RdmDeinit();
        }

        public void RdmRemoveDexID(string p2pMac) {
            rdmController.RdmRemoveDexID(p2pMac);
        }

        /// <summary>
        /// Stores both callbacks before registering the result handler, because the handler and
        /// RequestInitiating invoke CleanDexAddress. TimDestroyService passes the same handler
        /// back.
        /// </summary>
        public void TimCreateService(CleanDexAddressDelegate cleanDexAddress, UpdateDexDataDelegate updateDexData) {
            CleanDexAddress = cleanDexAddress;
            UpdateDexData = updateDexData;
            timController.TimCreateService(RequestInitiatingResultEvent);
        }

        public void TimDestroyService() {
            timController.TimDestroyService(RequestInitiatingResultEvent);
        }

        public void StartAdv() {
            timController.StartAdv();
        }


        public void StopAdv() {
            timController.StopAdv();
        }

        /// <summary>
        /// The list component is handed to TimDeviceFoundCb so that it can refresh the matching
        /// tile.
        /// </summary>
        public void SetTimUtilDeviceFoundCb(Component list) {
            timController.SetTimUtilDeviceFoundCb(TimDeviceFoundCb, list);
        }

        public void StartScan() {
            timController.StartScan();
        }

        public void StopScan() {
            timController.StopScan();
        }

        private bool TimRequestInitiating(string address) {
            return timController.TimRequestInitiating(address, connectingDexID);
        }

        /// <summary>
        /// Sends a JSON object with dexID, deviceName and command under the key "uiJson". Both IDs
        /// default to "none". Returns false, with nothing sent, when the service is not ready.
        /// </summary>
        private bool SendCommandToWidget(string command, string dexId = "none", string deviceName = "none") {
            var jobj = new JObject();
            jobj.Add("dexID", dexId);
            jobj.Add("deviceName", deviceName);
            jobj.Add("command", command);

            string json = jobj.ToString();
            var parameters = new Dictionary<string, string>();
            parameters.Add("uiJson", json);
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("launch_dex_service")) {
                Singleton<ServiceManager>.GetInstance().InvokeService("launch_dex_service", parameters, null);
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Marks CONNECT and dims the UI, then stops the scan timer and advertising so they don't
        /// run while the request is out. If the request can't even be issued, the attempt is rolled
        /// back: the address is cleaned, the failure is shown, the state goes to NONE, and
        /// advertising and scanning resume.
        /// </summary>
        private void RequestInitiating(string address) {
            stateConnect = STATE_CONNECT.STATE_CONNECT_CONNECT;
            if (ResourcePConScreen.workMode) {
                SendCommandToWidget("dim");
            } else {
                DevicePopupView.Instance.Dim();
            }

            StopScanTimer();
            StopAdv();

            if (!TimRequestInitiating(address)) {
                CleanDexAddress(connectingDexID);
                ShowDexPopupFail();
                stateConnect = STATE_CONNECT.STATE_CONNECT_NONE;
                StartAdv();
                StartScanTimer();
            }
        }

        /// <summary>
        /// Runs for every found device, but only while the state is FIND and the ID matches the
        /// pending one. A device that is found again during CONNECT or after DONE therefore
        /// triggers no second request.
        /// </summary>
        public void TryDeviceConnecting(string dexID, string address) {
            FSLogger.Error("TryDeviceConnecting !!");
            if (!string.IsNullOrEmpty(connectingDexID))
                if (connectingDexID.Equals(dexID) && stateConnect == STATE_CONNECT.STATE_CONNECT_FIND)
                    RequestInitiating(address);
        }

        /// <summary>
        /// Handles the asynchronous outcome of a request. A nonzero result inside the 15-second
        /// window sets FIND and restarts scanning, so the next matching found callback retries.
        /// After the window it reports failure and sets NONE. For example, a failure 8 s after
        /// ConnectDexDevice retries, but one at 16 s gives up. Returns early when no ID is pending,
        /// such as after the popup was closed.
        /// </summary>
        private void RequestInitiatingResultEvent(object sender, RequestIntiatingResultEventArgs e) {
            FSLogger.Error("[TEST GATT]RequestInitiatingResultEvent");
            if (string.IsNullOrEmpty(connectingDexID)) {
                FSLogger.Error("[TEST GATT]TimRequestInitiatingResultCB m_connectingDeviceID is NULL");
                return;
            }

            // Runs before the result is checked, so the address is cleaned on success and on
            // failure alike.
            CleanDexAddress.Invoke(connectingDexID);

            if ((int) e.Result != 0) {
                FSLogger.Error(
                    string.Format("[TEST GATT]TimRequestInitiatingResultCB Fail !! result : {0}", e.Result));
                if (IsConnectionTimeout()) {
                    PconTvKPIManager.Instance.CollectKPILogEV300(connectingDexID, (int) e.Result,
                        "None");
                    ShowDexPopupFail();
                    stateConnect = STATE_CONNECT.STATE_CONNECT_NONE;
                } else {
                    FSLogger.Error("[TEST GATT]retry connection :" + connectingDexID + "!!");
                    stateConnect = STATE_CONNECT.STATE_CONNECT_FIND;
                    // Disconnects HID devices before the retry, as ConnectDexDevice does before
                    // the first attempt.
                    timController.DisconnectHidDevices();
                }

                // On both failure paths advertising and scanning restart. In the timeout path
                // ShowDexPopupFail has already cleared the ID, so the later scan-timer expiry
                // shows no second failure.
                StartAdv();
                StartScanTimer();
            } else {
                FSLogger.Error("[TEST GATT]TimRequestInitiatingResultCB SUCCESS!!");
                PconTvKPIManager.Instance.CollectKPILogEV300(connectingDexID, (int) e.Result,
                    "None");
                if (ResourcePConScreen.workMode) {
                    SendCommandToWidget("showsuccess");
                } else {
                    DevicePopupView.Instance.ShowSuccess();
                }

                // After success, advertising resumes but scanning does not, and clearing the ID
                // makes later events ignore this device.
                StartAdv();
                stateConnect = STATE_CONNECT.STATE_CONNECT_DONE;
                connectingDexID = "";
            }
        }

        /// <summary>
        /// Each time the timer fires, it ends the current scan window.
        /// </summary>
        public bool OnTimer() {
            TimerScanCallback();
            return true;
        }

        /// <summary>
        /// Stops any existing timer first so that only one is running. The scan starts before the
        /// timer that bounds it.
        /// </summary>
        public void StartScanTimer() {
            if (timerScan != null) {
                StopScanTimer();
            }

            StartScan();
            timerScan = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timerScan.SetHandler(this);
            timerScan.Start();
        }

        /// <summary>
        /// If an ID is still pending when the window ends, the device was never found. This logs a
        /// scan-timeout KPI entry and shows the failure, which also clears the ID.
        /// </summary>
        private void TimerScanCallback() {
            FSLogger.Debug("TimerScanCallback");
            StopScan();
            if (!string.IsNullOrEmpty(connectingDexID)) {
                FSLogger.Debug("Can not find device");
                PconTvKPIManager.Instance.CollectKPILogEV300(connectingDexID, 50,
                    "DeviceScanTimeout");
                ShowDexPopupFail();
            }

            StopScanTimer();
        }

        /// <summary>
        /// Sets the field back to null so that StartScanTimer's null check stays accurate. The scan
        /// is stopped even when no timer exists.
        /// </summary>
        public void StopScanTimer() {
            if (timerScan != null) {
                timerScan.Stop(true);
                timerScan = null;
            }

            StopScan();
        }

        /// <summary>
        /// Truncates the elapsed time to whole seconds: 14.9 s becomes 14 and returns false, while
        /// 15.2 s becomes 15 and returns true.
        /// </summary>
        public bool IsConnectionTimeout() {
            var endTime = DateTime.Now;
            var timeSpan = endTime - startTime;
            int diff = (int) timeSpan.TotalSeconds;
            FSLogger.Debug(string.Format("[TEST GATT]IsConnectionTimeout time: {0}", diff));
            if (diff < 15) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false and clears the pending ID when the widget service or popup can't be shown,
        /// and in that case no scan or request starts. The ID is set before RequestInitiating
        /// because TimRequestInitiating sends it with the address.
        /// </summary>
        public bool ConnectDexDevice(DeviceData data) {
            timController.DisconnectHidDevices();
            var jobj = new JObject();
            jobj.Add("dexID", data.dexID);
            jobj.Add("deviceName", data.uidata.title);
            string json = jobj.ToString();
            connectingDexID = data.dexID;
            if (ResourcePConScreen.workMode) {
                if (!SendCommandToWidget("show", data.dexID, data.uidata.title)) {
                    FSLogger.ErrorC("launch_dex_service service is not ready", 9999999);
                    connectingDexID = "";
                    return false;
                }
            } else {
                if (!DevicePopupView.Instance.Show(json, DeXPopupCloseCallback)) {
                    connectingDexID = "";
                    return false;
                }
            }

            // check time first.
            startTime = DateTime.Now;

            //direct connetion.
            if (!string.IsNullOrEmpty(data.address)) {
                RequestInitiating(data.address);
            } else {
                stateConnect = STATE_CONNECT.STATE_CONNECT_FIND;
                StartScanTimer();
            }

            return true;
        }

        /// <summary>
        /// Closing the popup cancels the attempt. Clearing the ID makes a late initiating result
        /// return early and stops TryDeviceConnecting from matching. Advertising and scanning then
        /// resume.
        /// </summary>
        public void DeXPopupCloseCallback(Object result) {
            FSLogger.Error("DeXPopupCloseCallback");
            connectingDexID = "";
            StartAdv();
            StartScanTimer();
        }

        /// <summary>
        /// Clearing the ID after showing the failure makes later found callbacks and results ignore
        /// this device.
        /// </summary>
        public void ShowDexPopupFail() {
            if (ResourcePConScreen.workMode) {
                SendCommandToWidget("showfail");
            } else {
                DevicePopupView.Instance.ShowFail();
            }

            connectingDexID = "";
        }

        /// <summary>
        /// Returns the number of tiles added. It returns 0 when Bluetooth is unsupported, when RDM
        /// returns "null", or when the size is 0. Entries are skipped if they have no dex_id, if
        /// their "dex" + ID key already exists, or if their type is neither tablet nor phone.
        /// </summary>
        public int GetRdmList(ref Dictionary<string, DeviceData> dataDictionary, ref List<string> dataList) {
            FSLogger.Debug("GetRdmList");

            if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.IS_BT_SUPPORT)) {
                FSLogger.Error("IS_BT_SUPPORT is false >> not show rdm list");
                return 0;
            }

            rdmController.RdmGetList(out string json, out int size);
            FSLogger.Debug(string.Format("json : {0}, size :  {1}", json, size));

            if (json == "null" || size == 0) {
                FSLogger.Debug("rdm data is null or size 0");
                return 0;
            }

            int listCount = 0;
            JArray RdmList = JArray.Parse(json);
            foreach (JObject content in RdmList) {
                string dexID = content["Device"]["dex_id"]?.ToString();
                FSLogger.Debug("dexID : " + dexID);
                if (!string.IsNullOrEmpty(dexID)) {
                    FSLogger.Info("DeviceName : " + content["Device"]["devname"] + " : " +
                                  content["Device"]["p2p_mac"]);
                    var dexInstancID = "dex" + dexID;
                    if (dataDictionary.ContainsKey(dexInstancID)) {
                        FSLogger.Error("dexInstancID : " + dexInstancID + " => key is duplicated. skip add item");
                        continue;
                    }

                    // A missing devtype yields null, which matches neither supported type, so that
                    // entry is skipped.
                    Rdm.DeviceType? devType = (Rdm.DeviceType?) content["Device"]["devtype"]
                        ?.ToObject<int>();
                    if (devType != Rdm.DeviceType.DEVICE_INFO_TYPE_TAB &&
                        devType != Rdm.DeviceType.DEVICE_INFO_TYPE_PHONE) {
                        FSLogger.Error(string.Format("devType : {0} => this type not support at Workspace", devType));
                        continue;
                    }

                    // Tablets use the same icon for the normal and focused states, while phones
                    // have separate ones.
                    string icon_normal = devType == Rdm.DeviceType.DEVICE_INFO_TYPE_TAB
                        ? "r_icon_device_s_tablet.png"
                        : "pcontv_tile_device_phone_n.png";
                    string icon_focused = devType == Rdm.DeviceType.DEVICE_INFO_TYPE_TAB
                        ? "r_icon_device_s_tablet.png"
                        : "pcontv_tile_device_phone_f.png";

                    DeviceData.CreateDeviceData(out DeviceData out_data, DEVICE_TYPE.DEVICE_TYPE_DEX, "", dexID, 0,
                        0, content, icon_normal, icon_focused);
                    // The key comes from CreateDeviceData's instancID, not from the dexInstancID
                    // used in the duplicate check above.
                    dataDictionary.Add(out_data.uidata.instancID, out_data);
                    dataList.Add(out_data.uidata.instancID);

                    listCount++;
                    if (ResourcePConScreen.workMode) {
                        DeviceListUtil.SetConnHistory(true);
                    }
                }
            }

            return listCount;
        }

        /// <summary>
        /// Asks UpdateDexData whether the stored data changed. If it did, the RDM entry named by
        /// the returned p2p MAC is renamed and the "dex" + UniqueID tile is refreshed. Every found
        /// device is then passed to TryDeviceConnecting.
        /// </summary>
        private static void TimDeviceFoundCb(DeviceInfo deviceInfo, Component list) {
            FSLogger.Debug("timDeviceFoundCb deviceInfo > " +
                           "UniqueID : " + deviceInfo.UniqueID +
                           ", Name : " + deviceInfo.Name +
                           ", Address : " + deviceInfo.Address);

            bool updateRequired =
                UpdateDexData.Invoke(deviceInfo.UniqueID, deviceInfo.Address, deviceInfo.Name, out var p2pMac);
            if (updateRequired) {
                rdmController.RdmUpdateDeviceName(p2pMac, deviceInfo.Name);
                string updateItem = "dex" + deviceInfo.UniqueID;
                UpdateTile(updateItem, list);
            }

            Instance.TryDeviceConnecting(deviceInfo.UniqueID, deviceInfo.Address);
        }

        /// <summary>
        /// Searches only two levels, the list's children and their children. It stops at the first
        /// InstanceID match and does nothing when none matches.
        /// </summary>
        public static void UpdateTile(string updateItem, Component list) {
            bool found = false;
            List<Component> childAll = list.ChildAll();
            if (childAll != null) {
                foreach (Component item in childAll) {
                    List<Component> childAll2 = item.ChildAll();
                    if (childAll2 != null) {
                        foreach (Component item2 in childAll2) {
                            if (item2.InstanceID.Equals(updateItem)) {
                                FSLogger.Debug("update item instance ID : " + item.InstanceID);
                                item2.UpdateAll();
                                found = true;
                                break;
                            }
                        }
                    }

                    if (found) {
                        break;
                    }
                }
            }
        }
    }
}
