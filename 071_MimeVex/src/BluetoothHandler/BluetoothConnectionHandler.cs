/*
 * Runs Bluetooth connect, disconnect, delete and replace flows for one target device at a time,
 * turning a requested BTConnectionType into view-model requests and progress or result popups.
 * InitBTHandler stores the device and state, may turn a connect into a replace confirmation when
 * that device group is full, and then HandleConnection dispatches on the state. Results come back
 * through the view model's BTDeviceRegistrationStateChanged stream, and the Added, Updated and
 * Removed handlers call InitBTHandler again with a success state. A 30-second pairing timer turns
 * a request that gets no answer into a failure popup, and a 3.3-second timer clears the state
 * after a result popup. Three lists of connected phone, audio and HID devices hold the counts used
 * for the replace limits.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Reactive.Linq;
using System.Threading;
using System.Reactive.Concurrency;
using Log = ZenlaLix.Common.Logger;
using MimeVex.STComponent.Popups;
using RendaVan.STViewModel;
using RendaVan.Event;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using RendaVan.Common;
using ZenlaLix.Enum;

namespace MimeVex.BluetoothHandler
{
    public class BluetoothConnectionHandler : IDisposable
    {
        #region Field
        /// <summary>
        /// Lazily built shared instance; GetInstance swaps in a new Lazy once the current instance
        /// has been disposed.
        /// </summary>
        private static Lazy<BluetoothConnectionHandler> instance = new Lazy<BluetoothConnectionHandler>(() => new BluetoothConnectionHandler());

        /// <summary>
        /// Taken in the constructor; every request is pushed onto this view model's subjects and
        /// every result is read back from it.
        /// </summary>
        readonly SmartThingsViewModel vm;
        /// <summary>
        /// View passed to InitBTHandler and used as the parent of every popup this handler creates.
        /// </summary>
        View callerParent;
        /// <summary>
        /// Pairing timeout, created only while null, so a second start while it exists does not
        /// restart the 30-second countdown.
        /// </summary>
        Tizen.NUI.Timer timer = null;
        /// <summary>
        /// Delay before DeInitBTHandler runs after a success or failure popup; like the pairing
        /// timer, it is only created while null.
        /// </summary>
        Tizen.NUI.Timer DeInitTimer = null;

        /// <summary>
        /// The single progress or result popup; while it is non-null, device events are treated as
        /// answers to this handler's request, and while it is null they are handled as automatic
        /// connects or disconnects.
        /// </summary>
        BluetoothPairingPopup pairingPopup;

        /// <summary>
        /// Target of the current flow; DeInitBTHandler clears it.
        /// </summary>
        BTDevice deviceInfo = null;
        /// <summary>
        /// Connected device chosen by CheckForReplaceCase to be dropped so that deviceInfo can
        /// connect.
        /// </summary>
        BTDevice previousDeviceInfo = null;
        /// <summary>
        /// Kept only for the name shown in the removal toast, because deviceInfo may already be
        /// cleared when the removal event arrives.
        /// </summary>
        BTDevice currDeleteDeviceInfo = null;

        /// <summary>
        /// Groups device types for the connection limits; Default covers unmapped types, which are
        /// never counted or checked against a limit.
        /// </summary>
        public enum BTDevType
        {
            Default,
            Audio,
            HID,
            Phone
        }

        private bool disposedValue;
        public bool IsDisposed
        {
            get
            {
                return disposedValue;
            }
        }
        /// <summary>
        /// Captured when the instance is constructed; Bind uses it with ObserveOn, so device events
        /// are handled on this context.
        /// </summary>
        private TizenSynchronizationContext context = SynchronizationContext.Current as TizenSynchronizationContext;
        private readonly NewThreadScheduler scheduler = new NewThreadScheduler();
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Current step of the flow; BT_NONE when idle. Timers and device events read it to decide
        /// what a result means.
        /// </summary>
        private BTConnectionType ConnectionType = BTConnectionType.BT_NONE;
        /// <summary>
        /// Connected-device lists per group; AddDeviceToList adds only BTDevice objects, which lets
        /// the casts in CheckForReplaceCase work.
        /// </summary>
        private List<ICommonDevice> audioConnectedDevices = new List<ICommonDevice>();
        private List<ICommonDevice> hIDConnectedDevices = new List<ICommonDevice>();
        private List<ICommonDevice> mobileConnectedDevices = new List<ICommonDevice>();
        /// <summary>
        /// Limits: one audio, one phone, five HID. For example, with one headset in the audio list
        /// the count is 1 &gt;= 1, so connecting a second audio or phone device asks the user about
        /// replacing it.
        /// </summary>
        private readonly int maxAudioDevices = 1;
        private readonly int maxPhoneDevices = 1;
        private readonly int maxHIDDevices = 5;

        #endregion

        #region CTOR
        private BluetoothConnectionHandler()
        {
            Log.Start();
            disposedValue = false;
            vm = SmartThingsViewModel.GetInstance(false);
            // Subscribes once per instance; the subscription lives until Dispose.
            Bind();
        }

        /// <summary>
        /// Entry point for callers and also re-entered by the event handlers with success states.
        /// Init runs first so popups get their parent, and the replace check runs before
        /// HandleConnection so a changed state is sent to the replace confirmation.
        /// </summary>
        public void InitBTHandler(View currentFocusedView, BTDevice device, BTConnectionType connType)
        {
            Log.Start();

            ConnectionType = connType;
            deviceInfo = device;
            Log.Info($"deviceInfo {deviceInfo}");
            Init(currentFocusedView);
            if (ConnectionType == BTConnectionType.BT_CONNECT_REQUEST)  // This is for Replace Case
            {
                // May change ConnectionType to BT_REPLACE_ASK_USER and set previousDeviceInfo.
                CheckForReplaceCase(device);
            }
            else if (ConnectionType == BTConnectionType.BT_DELETE_REQUEST)
            {
                currDeleteDeviceInfo = device;
            }
            HandleConnection();
        }

        /// <summary>
        /// Resets to idle and closes the popup. Clearing pairingPopup sends later device events to
        /// the automatic-connect branch of BTDeviceUpdated. The lists, previousDeviceInfo and
        /// currDeleteDeviceInfo keep their values.
        /// </summary>
        public void DeInitBTHandler()
        {
            Log.Start();

            ConnectionType = BTConnectionType.BT_NONE;
            deviceInfo = null;
            if (pairingPopup != null)
            {
                pairingPopup.DestroyPopup(false);
            }
            pairingPopup = null;
        }
        #endregion

        #region BT-CONNECTIONS

        /// <summary>
        /// Each Send method wraps deviceInfo in an Interaction and pushes it to the view model; the
        /// result arrives later as a registration-state event.
        /// </summary>
        private void SendConnectionRequest()
        {
            Log.Start();

            vm.BTConnectionRequest.OnNext(new Interaction<BTDevice>(deviceInfo));
        }

        private void SendDisConnectionRequest()
        {
            Log.Start();

            vm.BTDisconnectionRequest.OnNext(new Interaction<BTDevice>(deviceInfo));
        }

        private void SendDeleteRequest()
        {
            Log.Start();

            vm.BTDeleteRequest.OnNext(new Interaction<BTDevice>(deviceInfo));
        }

        #endregion

        #region BT-TIMER
        /// <summary>
        /// Starts the 30000 ms pairing timeout; OnBTPairingTimerTick ends the request as a failure
        /// if no answer stops it first.
        /// </summary>
        private void StartPairingTimer()
        {
            Log.Start();

            if (timer == null)
            {
                timer = new Tizen.NUI.Timer(30000);
                timer.Tick += OnBTPairingTimerTick;
                timer.Start();
            }
        }

        private void StopPairingTimer()
        {
            Log.Start();

            // Stops, disposes and clears the timer only while it is running, so the next
            // StartPairingTimer builds a new one.
            if (timer != null && timer.IsRunning())
            {
                Log.Start();
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning true would keep the timer repeating, but InProgressOver stops it and clears
        /// the field.
        /// </summary>
        private bool OnBTPairingTimerTick(object o, Tizen.NUI.Timer.TickEventArgs args)
        {
            Log.Start();

            InProgressOver();
            return true;
        }

        /// <summary>
        /// Turns a timed-out request into a failure. Example: BT_DISCONNECT_REQUEST after 30 s
        /// becomes BT_DISCONNECT_FAIL and shows the disconnect-fail popup. Any other state, such as
        /// a replace connect, shows the connect-fail popup and keeps its ConnectionType.
        /// </summary>
        private void InProgressOver()
        {
            Log.Start();

            if (ConnectionType == BTConnectionType.BT_CONNECT_REQUEST)
            {
                ConnectionType = BTConnectionType.BT_CONNECT_FAIL;
                LaunchConnectionFail();
            }
            else if (ConnectionType == BTConnectionType.BT_DISCONNECT_REQUEST)
            {
                ConnectionType = BTConnectionType.BT_DISCONNECT_FAIL;
                LaunchDisconnectionFail();
            }
            else
            {
                LaunchConnectionFail();
            }
            timer?.Stop();
            timer = null;
        }
        /// <summary>
        /// Gives a result popup 3300 ms on screen before DeInitBTHandler removes it.
        /// </summary>
        private void StartDeInitTimer()
        {
            Log.Start();

            if (DeInitTimer == null)
            {
                DeInitTimer = new Tizen.NUI.Timer(3300);
                DeInitTimer.Tick += OnDeInitTimerTick;
                DeInitTimer.Start();
            }
        }

        private void StopDeInitTimer()
        {
            Log.Start();

            if (DeInitTimer != null && DeInitTimer.IsRunning())
            {
                DeInitTimer.Stop();
                DeInitTimer.Dispose();
                DeInitTimer = null;
            }
        }

        /// <summary>
        /// Ends the flow and clears the field so a later result can start the delay again.
        /// </summary>
        private bool OnDeInitTimerTick(object o, Tizen.NUI.Timer.TickEventArgs args)
        {
            Log.Start();

            DeInitBTHandler();
            DeInitTimer?.Stop();
            DeInitTimer = null;
            return true;
        }

        #endregion

        #region BT-CONNECTION-HANDLE

        /// <summary>
        /// Audio and phone share one check, so either list being full starts a replace. Example: a
        /// phone is connected (mobile count 1) and a headset is requested; the audio count is 0,
        /// but 1 &gt;= 1 for phones, so previousDeviceInfo becomes the phone. When the audio list
        /// is full, its entry is chosen first. HID replaces index 0, the earliest added, once five
        /// are connected.
        /// </summary>
        private void CheckForReplaceCase(BTDevice device)
        {
            switch (CheckDevice(device))
            {
                case BTDevType.Audio:
                case BTDevType.Phone:
                    if (audioConnectedDevices.Count >= maxAudioDevices
                        || mobileConnectedDevices.Count >= maxPhoneDevices)
                    {
                        ConnectionType = BTConnectionType.BT_REPLACE_ASK_USER;
                        previousDeviceInfo = audioConnectedDevices.Count >= maxAudioDevices ? (BTDevice)audioConnectedDevices[0] : (BTDevice)mobileConnectedDevices[0];
                        Log.Info($"previousDeviceInfo {previousDeviceInfo}");
                    }
                    break;
                case BTDevType.HID:
                    if (hIDConnectedDevices.Count >= maxHIDDevices)
                    {
                        ConnectionType = BTConnectionType.BT_REPLACE_ASK_USER;
                        previousDeviceInfo = (BTDevice)hIDConnectedDevices[0];
                        Log.Info($"previousDeviceInfo {previousDeviceInfo}");
                    }
                    break;
                default:
                    Log.Info($"Something wrong with D2D device Type {device.D2DDeviceType}");
                    break;
            }
        }
        /// <summary>
        /// Dispatch on ConnectionType; request states send to the view model and open a progress
        /// popup, success states show result popups, and ask states show confirmations.
        /// </summary>
        private void HandleConnection()
        {
            Log.Start();

            switch (ConnectionType)
            {
                case BTConnectionType.BT_CONNECT_REQUEST:
                    SendConnectionRequest();
                    LaunchConnectInProgress();
                    break;
                case BTConnectionType.BT_DISCONNECT_REQUEST:
                    SendDisConnectionRequest();
                    LaunchDisconnectInProgress();
                    break;
                case BTConnectionType.BT_CONNECT_SUCCESS:
                    LaunchConnectSuccess();
                    break;
                case BTConnectionType.BT_DISCONNECT_SUCESS:
                    LaunchDisconnectSuccess();
                    break;
                case BTConnectionType.BT_DELETE_ASK_USER:
                    ShowDeleteConfirmPopup();
                    break;
                case BTConnectionType.BT_DELETE_REQUEST:
                    // A connected device is disconnected first. BTDeviceUpdated sends the actual
                    // delete when the disconnect arrives with no pairing popup and the state still
                    // BT_DELETE_REQUEST.
                    if (deviceInfo.IsConnected)
                    {
                        SendDisConnectionRequest();
                    }
                    else
                    {
                        SendDeleteRequest();
                    }
                    break;
                case BTConnectionType.BT_REPLACE_ASK_USER:
                    ShowReplaceConfirmPopup();
                    break;
                case BTConnectionType.BT_REPLACE_DISCONNECTREQUEST:
                    // Opens the progress popup (starting the timeout), disconnects the old device,
                    // then moves to BT_REPLACE_DISCONNECTSUCESS. Because the popup now exists, the
                    // old device's disconnect event reaches HandlePopupNotNullCase, which
                    // continues with BT_REPLACE_CONNECTREQUEST.
                    if (previousDeviceInfo != null)
                    {
                        LaunchConnectInProgress();
                        vm.BTDisconnectionRequest.OnNext(new Interaction<BTDevice>(previousDeviceInfo));
                        ConnectionType = BTConnectionType.BT_REPLACE_DISCONNECTSUCESS;
                    }
                    break;
                // Only sends the connect; the progress popup and pairing timer from the disconnect
                // step stay in place.
                case BTConnectionType.BT_REPLACE_CONNECTREQUEST:
                    SendConnectionRequest();
                    break;
                case BTConnectionType.BT_REPLACE_CONNECTSUCESS:
                    LaunchConnectSuccess();
                    break;
                default:
                    Log.Info($"UIConnect status is default, No UI is There, May be delete scenario {ConnectionType}");
                    break;
            }
        }

        /// <summary>
        /// Builds and activates the confirmation with the current state and target; no previous
        /// device is passed for a delete.
        /// </summary>
        private void ShowDeleteConfirmPopup()
        {
            Log.Start();
            var c = new BluetoothCommonPopup(callerParent, ConnectionType, deviceInfo, null);
            c.Activate();
        }

        /// <summary>
        /// Same as the delete confirmation, but also passes the device chosen to be replaced.
        /// </summary>
        private void ShowReplaceConfirmPopup()
        {
            Log.Start();
            var c = new BluetoothCommonPopup(callerParent, ConnectionType, deviceInfo, previousDeviceInfo);
            c.Activate();
        }
        #endregion

        #region BT HANDLER
        private void Init(View caller)
        {
            Log.Start();

            callerParent = caller;
        }
        

        /// <summary>
        /// Results are observed on the captured context, and the subscription is kept in disposeBag
        /// so Dispose(true) ends it.
        /// </summary>
        public void Bind()
        {
            Log.Start();
            disposeBag.Add(vm.BTDeviceRegistrationStateChanged.ObserveOn(context).SubscribeOn(scheduler).Subscribe(BTDeviceChanged));
        }


        /// <summary>
        /// Change states other than added, updated and removed are ignored.
        /// </summary>
        private void BTDeviceChanged(ChangedBTDevice changed)
        {
            Log.Start();
            switch (changed.ChangeState)
            {
                case STElementChangeState.STELEMENT_ADDED: BTDeviceAdded(changed); break;
                case STElementChangeState.STELEMENT_UPDATED: BTDeviceUpdated(changed); break;
                case STElementChangeState.STELEMENT_REMOVED: BTDeviceRemoved(changed); break;
            }
        }

        /// <summary>
        /// Handles an event while a popup is shown. An event for another device is ignored, except
        /// when the old device in a replace reports disconnected: it leaves its list and the flow
        /// continues to connect deviceInfo. For the target, the timeout is stopped before the
        /// success state so it cannot later report a failure.
        /// </summary>
        void HandlePopupNotNullCase(BTDevice bt, View currentFocusView)
        {
            Log.Info("pairingPopup Is Not Null");

            if (!bt.Equals(deviceInfo))
            {
                Log.Info("Pairing popup is on and Update for another device");
                // added this to handle replacement case
                if ((previousDeviceInfo != null) && bt.Equals(previousDeviceInfo) && (bt.IsConnected == false))
                {
                    Log.Info("Replace Case, previous device is disconnected" + previousDeviceInfo.Name + " " + previousDeviceInfo.DeviceId);
                    RemoveDeviceFromList(previousDeviceInfo);
                    InitBTHandler(currentFocusView, deviceInfo, BTConnectionType.BT_REPLACE_CONNECTREQUEST);
                }
                return;
            }

            switch (ConnectionType)
            {
                case BTConnectionType.BT_CONNECT_REQUEST:
                    Log.Info("Connect Success");
                    StopPairingTimer();
                    InitBTHandler(currentFocusView, bt, BTConnectionType.BT_CONNECT_SUCCESS);
                    break;
                case BTConnectionType.BT_DISCONNECT_REQUEST:
                    Log.Info("Disconnect Success");
                    StopPairingTimer();
                    InitBTHandler(currentFocusView, bt, BTConnectionType.BT_DISCONNECT_SUCESS);
                    break;
                case BTConnectionType.BT_REPLACE_CONNECTREQUEST:
                    Log.Info("ReplaceConnecting Success");
                    StopPairingTimer();
                    InitBTHandler(currentFocusView, bt, BTConnectionType.BT_REPLACE_CONNECTSUCESS);
                    break;
                default:
                    Log.Info($"UIConnect status is default, No UI is There, May be delete scenario {ConnectionType}");
                    break;
            }

        }

        /// <summary>
        /// Connected devices go into their list whether or not a flow is running, so automatic
        /// connects count toward the limits. Unlike updates, an added event with no popup does
        /// nothing more.
        /// </summary>
        void BTDeviceAdded(ChangedBTDevice changed)
        {
            Log.Start();

            // Connect
            BTDevice bt = changed.BTDevice;
            if (bt.IsConnected)
            {
                AddDeviceToList(bt);
            }

            View currentFocusView = FocusManager.Instance.GetCurrentFocusView();

            if (pairingPopup != null)
            {
                HandlePopupNotNullCase(bt, currentFocusView);
            }

            Log.Info($"BT device : {bt}");
        }

        /// <summary>
        /// With a popup, the event answers this handler's request. Without one, the bonded and
        /// connected flags choose between connect success, disconnect success or a pending delete,
        /// and removal.
        /// </summary>
        void BTDeviceUpdated(ChangedBTDevice changed)
        {
            Log.Start();
            BTDevice bt = changed.BTDevice;

            View currentFocusView = FocusManager.Instance.GetCurrentFocusView();

            if (pairingPopup != null)
            {
                HandlePopupNotNullCase(bt, currentFocusView);
            }
            // PairingPopup null, this is auto connect, auto disconnect case
            else
            {
                Log.Info("For auto connect and disconnect case");
                if (bt.IsBonded && bt.IsConnected)
                {
                    Log.Info("Connect Success");
                    InitBTHandler(currentFocusView, bt, BTConnectionType.BT_CONNECT_SUCCESS);
                }
                else if (bt.IsBonded && bt.IsConnected == false)
                {
                    Log.Info("Disconnect Success");
                    // In a delete flow, deviceInfo is still the target set by InitBTHandler, so
                    // the delete goes out for it and it leaves its list.
                    if (ConnectionType == BTConnectionType.BT_DELETE_REQUEST)
                    {
                        SendDeleteRequest();
                        RemoveDeviceFromList(deviceInfo);
                    }
                    else
                    {
                        InitBTHandler(currentFocusView, bt, BTConnectionType.BT_DISCONNECT_SUCESS);
                    }
                }
                else
                {
                    // A device that is not bonded is reported as removed; its name replaces "{0}",
                    // and txt is null when the resource is null.
                    string txt = SmartThingsAppResources.TextResources.Resources.TV_SID_DEVICEGRAPH_MIX_CAMAR_REMOVED_IN_LIST?.Replace("{0}", bt.Name);
                    ToastPopup.Instance.Show(txt);
                    DeInitBTHandler();
                    Log.Info("Delete Success");
                }
            }
            Log.Info($"BT device : {bt}");
        }

        /// <summary>
        /// The toast names currDeleteDeviceInfo rather than the event's device; when that is null,
        /// string.Replace with a null value removes the placeholder.
        /// </summary>
        void BTDeviceRemoved(ChangedBTDevice changed)
        {
            Log.Start();

            // Delete
            BTDevice bt = changed.BTDevice;
            Log.Info($"BT device : {bt} currDeleteDeviceInfo: {currDeleteDeviceInfo}");
            
            string txt = SmartThingsAppResources.TextResources.Resources.TV_SID_DEVICEGRAPH_MIX_CAMAR_REMOVED_IN_LIST?.Replace("{0}", currDeleteDeviceInfo?.Name);
            ToastPopup.Instance.Show(txt);
            DeInitBTHandler();
        }
        #endregion

        #region BT-LAUNCH-TOAST

        /// <summary>
        /// Maps the D2D type to a limit group: phone, headset and hearing aid to Phone or Audio;
        /// remote, other and unknown to HID; any other type to Default.
        /// </summary>
        private BTDevType CheckDevice(BTDevice device)
        {
            switch (device.D2DDeviceType)
            {
                case D2DDeviceType.D2D_DEVICE_TYPE_MOBILE_PHONE:
                    return BTDevType.Phone;
                case D2DDeviceType.D2D_DEVICE_TYPE_HEADSET:
                    return BTDevType.Audio;
                case D2DDeviceType.D2D_DEVICE_TYPE_HEARING_AID:
                    return BTDevType.Audio;
                case D2DDeviceType.D2D_DEVICE_TYPE_REMOTE_CONTROLLER:
                    return BTDevType.HID;
                case D2DDeviceType.D2D_DEVICE_TYPE_OTHER:
                    return BTDevType.HID;
                case D2DDeviceType.D2D_DEVICE_TYPE_UNKNOWN:
                    return BTDevType.HID;
                default:
                    return BTDevType.Default;
            }
        }

        /// <summary>
        /// Each Launch method follows the same order: start a timer, destroy the old popup, create
        /// one for the state, then Init before Activate. This one always passes BT_CONNECT_REQUEST,
        /// including during a replace.
        /// </summary>
        public void LaunchConnectInProgress()
        {
            Log.Start();

            StartPairingTimer();

            if (pairingPopup != null)
            {
                pairingPopup.DestroyPopup(false);
            }
            pairingPopup = new BluetoothPairingPopup(callerParent, deviceInfo, BTConnectionType.BT_CONNECT_REQUEST);
            Log.Info("pairingPopup Is am Not Null");
            pairingPopup.Init();
            pairingPopup.Activate();
        }

        private void LaunchDisconnectInProgress()
        {
            Log.Start();

            StartPairingTimer();

            if (pairingPopup != null)
            {
                pairingPopup.DestroyPopup(false);
            }
            pairingPopup = new BluetoothPairingPopup(callerParent, deviceInfo, BTConnectionType.BT_DISCONNECT_REQUEST);
            Log.Info("pairingPopup Is am Not Null");
            pairingPopup.Init();
            pairingPopup.Activate();
        }

        /// <summary>
        /// Failure and success popups start the de-init delay instead of the pairing timeout.
        /// </summary>
        private void LaunchConnectionFail()
        {
            Log.Start();

            StartDeInitTimer();

            if (pairingPopup != null)
            {
                pairingPopup.DestroyPopup(false);
            }
            pairingPopup = new BluetoothPairingPopup(callerParent, deviceInfo, BTConnectionType.BT_CONNECT_FAIL);
            Log.Info("pairingPopup Is am Not Null");
            pairingPopup.Init();
            pairingPopup.Activate();
        }

        private void LaunchDisconnectionFail()
        {
            Log.Start();

            StartDeInitTimer();

            if (pairingPopup != null)
            {
                pairingPopup.DestroyPopup(false);
            }
            pairingPopup = new BluetoothPairingPopup(callerParent, deviceInfo, BTConnectionType.BT_DISCONNECT_FAIL);
            Log.Info("pairingPopup Is am Not Null");
            pairingPopup.Init();
            pairingPopup.Activate();
        }

        /// <summary>
        /// Records the newly connected target so later replace checks count it.
        /// </summary>
        private void LaunchConnectSuccess()
        {
            Log.Start();

            StartDeInitTimer();
            AddDeviceToList(deviceInfo);

            if (pairingPopup != null)
            {
                pairingPopup.DestroyPopup(false);
            }
            pairingPopup = new BluetoothPairingPopup(callerParent, deviceInfo, BTConnectionType.BT_CONNECT_SUCCESS);
            Log.Info("pairingPopup Is am Not Null");
            pairingPopup.Init();
            pairingPopup.Activate();
        }

        /// <summary>
        /// Drops the disconnected target from its list before showing the result.
        /// </summary>
        private void LaunchDisconnectSuccess()
        {
            Log.Start();

            StartDeInitTimer();
            RemoveDeviceFromList(deviceInfo);

            if (pairingPopup != null)
            {
                pairingPopup.DestroyPopup(false);
            }
            pairingPopup = new BluetoothPairingPopup(callerParent, deviceInfo, BTConnectionType.BT_DISCONNECT_SUCESS);
            Log.Info("pairingPopup Is am Not Null");
            pairingPopup.Init();
            pairingPopup.Activate();
        }

        /// <summary>
        /// Adds at most once per list; duplicates are found with BTDevice.Equals. Default-group
        /// devices are only logged.
        /// </summary>
        private void AddDeviceToList(BTDevice device)
        {
            Log.Start();
            switch (CheckDevice(device))
            {
                case BTDevType.Phone:
                    if (mobileConnectedDevices.FindIndex(device.Equals) == -1)
                    {
                        mobileConnectedDevices.Add(device);
                    }
                    break;
                case BTDevType.Audio:
                    if (audioConnectedDevices.FindIndex(device.Equals) == -1)
                    {
                        audioConnectedDevices.Add(device);
                    }
                    break;
                case BTDevType.HID:
                    if (hIDConnectedDevices.FindIndex(device.Equals) == -1)
                    {
                        hIDConnectedDevices.Add(device);
                    }
                    break;
                default:
                    Log.Info($"Something wrong with D2D device Type {device.D2DDeviceType}");
                    break;
            }
        }

        /// <summary>
        /// Checks with BTDevice.Equals, and if the device is absent only logs. List.Remove then
        /// removes the first entry that default equality matches.
        /// </summary>
        private void RemoveDeviceFromList(BTDevice device)
        {
            Log.Start();
            switch (CheckDevice(device))
            {
                case BTDevType.Phone:
                    if (mobileConnectedDevices.FindIndex(device.Equals) != -1)
                    {
                        mobileConnectedDevices.Remove(device);
                    }
                    else
                    {
                        Log.Info($"Something wrong with data {device.DeviceId} list is {mobileConnectedDevices}");
                    }
                    break;
                case BTDevType.Audio:
                    if (audioConnectedDevices.FindIndex(device.Equals) != -1)
                    {
                        audioConnectedDevices.Remove(device);
                    }
                    else
                    {
                        Log.Info($"Something wrong with data {device.DeviceId} list is {audioConnectedDevices}");
                    }
                    break;
                case BTDevType.HID:
                    if (hIDConnectedDevices.FindIndex(device.Equals) != -1)
                    {
                        hIDConnectedDevices.Remove(device);
                    }
                    else
                    {
                        Log.Info($"Something wrong with data {device.DeviceId} list is {hIDConnectedDevices}");
                    }
                    break;
                default:
                    Log.Info($"Something wrong with D2D device Type {device.D2DDeviceType}");
                    break;
            }
        }

        #endregion

        #region Dispose Pattern
        /// <summary>
        /// Ends only the device-event subscription; after that IsDisposed is true and GetInstance
        /// builds a new handler.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Log.Start();

            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Reading instance.Value in the check creates the instance if needed; a disposed one is
        /// replaced, so the next caller gets a new handler with its own subscription.
        /// </summary>
        public static BluetoothConnectionHandler GetInstance()
        {
            if (instance == null || instance.Value.IsDisposed)
            {
                instance = new Lazy<BluetoothConnectionHandler>(() =>
                {
                    return new BluetoothConnectionHandler();
                });
            }
            return instance.Value;
        }

        /// <summary>
        /// Standard dispose entry; disposing is true, so the subscription is released.
        /// </summary>
        public void Dispose()
        {
            Log.Start();

            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
