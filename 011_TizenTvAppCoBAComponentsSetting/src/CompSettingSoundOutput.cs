/*
 * Drives a sound output setting item that steps through the available outputs on each select press
 * and applies the chosen one after a timer delay. The list built by GenerateElements is rebuilt
 * when subscribed events fire: config keys, vconf keys, SPDIF, speaker route, source changes,
 * Bluetooth, USB audio and broadcast status. UpdataAllInformation then refreshes the item, picks
 * the entry that matches the active output, and updates the enable state. OnSelected advances
 * currentIndex and starts the timer, and OnTimer calls ToggleSoundOutput, which either changes the
 * speaker or selects a multiroom speaker. autoLock guards the shared list and indexes across these
 * paths, and a per-route delay ignores selects that arrive too soon after a toggle.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Accessory.Usbsound;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.GameBar;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Connectivity.Datamgr;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public partial class CompSettingSoundOutput : CompSettingAcceleratorBase, IConfigIntListener, IConfigStrListener, IMbrStateChangedListener, ITimer, IEnableListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.soundoutput";
        /// <summary>
        /// Handed to the library timer in the constructor. Each select press restarts this timer,
        /// so the output is applied only after presses stop for this delay.
        /// </summary>
        private static readonly uint TIMER_DELAY = 1000;
        /// <summary>
        /// Sentinel value for toSelectIndexByTimer meaning no toggle is pending. While any other
        /// value is set, UpdataAllInformation skips UpdateItem unless forced.
        /// </summary>
        private static readonly int TO_SELECT_TIMER_NONE = -1;
        public static readonly string EARJACK_VCONF = "memory/sysman/earjack";
        /// <summary>
        /// Added to a multiroom speaker id before it is written to INT_CONFIG_SOUND_OUTPUT in
        /// SelectMultiRoomSpeaker; for id 3 the written value is 1003.
        /// </summary>
        private readonly int MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER = 1000;
        /// <summary>
        /// Connection type reported by AcmApi for which SelectMultiRoomSpeaker shows the
        /// push-direct popup instead of writing the config value.
        /// </summary>
        private readonly int CONNECTION_SUPPORT_PUSH_DIRECT = 1;

        /// <summary>
        /// Pairs one list entry's UI element with the data describing that output. Both are reached
        /// through the same dictionary key.
        /// </summary>
        private class SoundOutputData
        {
            public Element element;
            public SoundOutputElementCommon.SoundOutputElementData soundOutputData = new SoundOutputElementCommon.SoundOutputElementData();
        };

        private static CDatamgr connectivityDataManager = new CDatamgr();
        private CSTimer timer = null;

        /// <summary>
        /// Debounce windows in milliseconds, compared in OnSelected with the time since the last
        /// applied toggle. ToggleSoundOutput picks one according to the route it just applied.
        /// </summary>
        private readonly double IGNORE_SELECT_NORMAL_DELAY = 300;
        private readonly double IGNORE_SELECT_RECEIVER_DELAY = 800;
        private readonly double IGNORE_SELECT_BT_DELAY = 2000;
        private readonly double IGNORE_SELECT_MULTIROOM_DELAY = 1000;

        private DateTime lastSelectTime = DateTime.Now;
        /// <summary>
        /// Starts at 0, so the first select is never ignored.
        /// </summary>
        private double selectDelay = 0;

        /// <summary>
        /// Keyed by insertion position 0..Count-1, so it is looped over and indexed like a list,
        /// and its keys match Elements indexes.
        /// </summary>
        private Dictionary<int, SoundOutputData> soundOutputData = new Dictionary<int, SoundOutputData>();
        /// <summary>
        /// Index held before the most recent select advanced currentIndex. ToggleSoundOutput uses
        /// it for the same-speaker check and as the fallback active multiroom entry.
        /// </summary>
        private int previousIndex = 0;
        private int currentIndex = 0;
        /// <summary>
        /// Index the timer will apply. It is set in OnSelected, OnYes and OnNo, and reset to the
        /// sentinel in OnTimer.
        /// </summary>
        private int toSelectIndexByTimer = TO_SELECT_TIMER_NONE;
        private bool flagFocus = false;

        private BluetoothAudio bluetoothAudio = new BluetoothAudio();
        /// <summary>
        /// True from a select press until the timer fires. In that window UpdateAllElements returns
        /// without rebuilding, so the pending index still points at the same entry.
        /// </summary>
        private bool waitingToggle = false;
        /// <summary>
        /// Set by OnSelected when cycling onto the receiver and by GenerateCenterSpeakerData. Once
        /// true, the center-mode entry is added without checking the current output.
        /// </summary>
        private bool needCheckCM = false;

        private ConnectingStatus btConntectionStatus = ConnectingStatus.CONNECTED;
        /// <summary>
        /// Tracks whether the two Bluetooth info handlers are attached, so RegisterBTInfoHandler
        /// and UnregisterBTInfoHandler can be called repeatedly without subscribing or removing
        /// twice.
        /// </summary>
        private bool flagBTInfoHandlerRegister = false;

        /// <summary>
        /// With useCache set, the list is not built here and is left to later refreshes. The timer
        /// is created in either case and calls back OnTimer on this instance.
        /// </summary>
        public CompSettingSoundOutput(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            if (!useCache)
            {
                GenerateElements();
                UpdateCurrentElement();
            }

            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // In cache mode neither the refresh nor the subscriptions happen here; UpdateByOnShow
            // subscribes instead.
            if (!useCache)
            {
                lock (autoLock)
                {
                    UpdataAllInformation();
                }

                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            if (useCache)
            {
                RegisterUpdateHandler();
            }
            UpdateAllElements();
            base.UpdateByOnShow();
        }

        ~CompSettingSoundOutput()
        {
        }

        public override bool WantToMaintainLastFocus()
        {
            return SoundOutputCommon.CheckReturnFromSpeakerList();
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_BDP_SID_SOUND_MODE_TEXT";
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            // flagFocus decides in OnSpeakerChanged whether a route change refreshes in place or
            // rebuilds the list.
            flagFocus = true;
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            flagFocus = false;
        }

        /// <summary>
        /// Every subscription added here is removed in UnregisterUpdateHandler. Most callbacks
        /// rebuild the list through UpdateAllElements.
        /// </summary>
        private void RegisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.STR_CONFIG_SPEAKER_DISABLE_REASON_KEY, this);

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.INT_CONFIG_IS_SUPPORT_AUTOVOLUME, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.INT_CONFIG_SOUND_MODE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.INT_CONFIG_USER_ANT_TYPE, this);

            Vconf.NotifyKeyChanged("memory/ssc/is_3dcollobation_supported", OnVconfCallBack);
            Vconf.NotifyKeyChanged("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name", OnVconfCallBack);
            Vconf.NotifyKeyChanged(EARJACK_VCONF, OnVconfCallBack);

            SystemSettings.SetChangedCb(SystemSettingsKey.AudioDigitalAudioOutputSpdif, OnSPDIFChanged);

            Audio.speakerChanged += OnSpeakerChanged;
            Singleton<MbrManager>.GetInstance().RegisterEventHandler(this);

            bluetoothAudio.LastBluetoothSpeakerConnectingStatusChangedEventHandler += OnLastBTSpekaerConnectChanged;
            // The info handlers are attached through RegisterBTInfoHandler so the flag stays in
            // step with the actual subscription.
            RegisterBTInfoHandler();

            UsbSoundApi.UsbSoundStateChanged += OnUsbSoundStateChangeEvent;

            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SOUND_OUTPUT, this);

            connectivityDataManager.RegisterDataChangedNofication("db/vd-connectivity-data-mgr/BroadcastStatus", OnBroadcastStatusChanged);
        }

        private void OnUsbSoundStateChangeEvent(object sender, UsbSoundStateChangeEvent e)
        {
            FSLogger.InfoC("OnUsbSoundStateChangeEvent");
            UpdateAllElements();
        }

        private void OnBTSpekaerInfoChanged(object sender, BtSpkInfoChangedEventArgs e)
        {
            FSLogger.InfoC("OnBTSpekaerInfoChanged");
            UpdateAllElements();
        }

        private void OnLastBTSpekaerInfoChanged(object sender, LastBtSpkInfoChangedEventArgs e)
        {
            FSLogger.InfoC("OnLastBTSpekaerInfoChanged");
            UpdateAllElements();
        }

        /// <summary>
        /// Records the status and refreshes the current element and the item without rebuilding the
        /// list. On CONNECTED the info handlers are reattached after the refresh; otherwise they
        /// are detached before it. ToggleSoundOutput detaches them before switching to a Bluetooth
        /// speaker, and this handler reattaches them once the status is CONNECTED.
        /// </summary>
        private void OnLastBTSpekaerConnectChanged(object sender, LastBtSpkConnectingStatusChangedEventArgs e)
        {
            FSLogger.InfoC("BT Connect Status: %s1", e.Status);
            btConntectionStatus = e.Status;
            if (btConntectionStatus == ConnectingStatus.CONNECTED)
            {
                (CurrentElement as SoundOutputElement)?.Update(false);
                UpdateElements();
                UpdateItem();
                RegisterBTInfoHandler();
            }
            else
            {
                UnregisterBTInfoHandler();
                (CurrentElement as SoundOutputElement)?.Update(true);
                UpdateElements();
                UpdateItem();
            }
        }

        private void OnBroadcastStatusChanged(bool value)
        {
            FSLogger.InfoC("OnBroadcastStatusChanged");
            UpdateAllElements();
        }

        private void UnregisterUpdateHandler()
        {
            UsbSoundApi.UsbSoundStateChanged -= OnUsbSoundStateChangeEvent;
            UnregisterBTInfoHandler();
            bluetoothAudio.LastBluetoothSpeakerConnectingStatusChangedEventHandler -= OnLastBTSpekaerConnectChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.INT_CONFIG_SOUND_MODE, this);

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.INT_CONFIG_USER_ANT_TYPE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.INT_CONFIG_IS_SUPPORT_AUTOVOLUME, this);

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.STR_CONFIG_SPEAKER_DISABLE_REASON_KEY, this);

            Vconf.IgnoreKeyChanged("memory/ssc/is_3dcollobation_supported", OnVconfCallBack);
            Vconf.IgnoreKeyChanged("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name", OnVconfCallBack);
            Vconf.IgnoreKeyChanged(EARJACK_VCONF, OnVconfCallBack);
            SystemSettings.UnsetChangedCb(SystemSettingsKey.AudioDigitalAudioOutputSpdif);

            Audio.speakerChanged -= OnSpeakerChanged;
            Singleton<MbrManager>.GetInstance().UnregisterEventHandler(this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SOUND_OUTPUT, this);

            connectivityDataManager.DeregisterDataChangedNofication("db/vd-connectivity-data-mgr/BroadcastStatus", OnBroadcastStatusChanged);
        }

        /// <summary>
        /// Attaches both info handlers at most once, however many times this is called;
        /// UnregisterBTInfoHandler detaches them only when the flag says they are attached.
        /// </summary>
        private void RegisterBTInfoHandler()
        {
            if (!flagBTInfoHandlerRegister)
            {
                flagBTInfoHandlerRegister = true;
                bluetoothAudio.LastBluetoothSpeakerInfoChangedEventHandler += OnLastBTSpekaerInfoChanged;
                bluetoothAudio.BluetoothSpeakerInfoChangedEventHandler += OnBTSpekaerInfoChanged;
            }
        }

        private void UnregisterBTInfoHandler()
        {
            if (flagBTInfoHandlerRegister)
            {
                flagBTInfoHandlerRegister = false;
                bluetoothAudio.LastBluetoothSpeakerInfoChangedEventHandler -= OnLastBTSpekaerInfoChanged;
                bluetoothAudio.BluetoothSpeakerInfoChangedEventHandler -= OnBTSpekaerInfoChanged;
            }
        }

        private void OnSPDIFChanged(SystemSettingsKey key, IntPtr userData)
        {
            FSLogger.InfoC("OnSPDIFChanged");
            UpdateAllElements();
        }

        public void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs)
        {
            FSLogger.DebugC("[%s1] %s2); %s3 %s4", InstanceID, eventArgs.EventType, eventArgs.Source, eventArgs.OldSource);
            // Only source prepare and source change events rebuild the list; other MBR events are
            // logged and ignored.
            if (eventArgs.EventType == MbrStateEvent.SOURCE_PREPARE || eventArgs.EventType == MbrStateEvent.SOURCE_CHANGED)
            {
                UpdateAllElements();
            }
        }

        /// <summary>
        /// The key name is read from the native node only for logging. Exceptions are caught here,
        /// so they do not propagate out of the callback.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode s = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
                string name = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(s.keyname);
                FSLogger.InfoC("keyNode name: %s1", name);
                UpdateAllElements();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Err %s", e.Message);
            }
        }

        /// <summary>
        /// While this item has focus, the elements and selection are refreshed under the lock
        /// without rebuilding, so the list entries stay as they are. Without focus the list is
        /// rebuilt.
        /// </summary>
        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            SoundTvOutputRoute changedSpeaker = e.Route;
            FSLogger.ErrorC("OnSpeakerChanged flagFocus: %s1, changedSpeaker: %s2", flagFocus ? "T" : "F", changedSpeaker);
            if (flagFocus)
            {
                lock (autoLock)
                {
                    UpdataAllInformation();
                }
            }
            else
            {
                UpdateAllElements();
            }
        }

        /// <summary>
        /// Picks the current output in priority order: headphone first, then AuraCast broadcasting,
        /// then the output the system reports. It points currentIndex at the matching entry; every
        /// entry is checked and the last match wins, and for MultiroomLink only an entry flagged
        /// multiRoomSelected counts. If nothing matches, currentIndex keeps its value, which is 0
        /// right after GenerateElements. For example, with entries TvSpeaker, Receiver and BT and
        /// the receiver active, currentIndex becomes 1. An empty Elements array makes the final
        /// lookup throw, which is caught and returned as false.
        /// </summary>
        private bool UpdateCurrentElement()
        {
            try
            {
                SoundOutputElementCommon.SoundOutput currentSoundOutput = SoundOutputElementCommon.SoundOutput.TvSpeaker;
                if (SoundOutputCommon.IsHeadPhoneConnected())
                {
                    currentSoundOutput = SoundOutputElementCommon.SoundOutput.HeadPhone;
                }
                else if (SoundOutputCommon.IsBroadcasting())
                {
                    currentSoundOutput = SoundOutputElementCommon.SoundOutput.AuraCast;
                }
                else
                {
                    currentSoundOutput = SoundOutputCommon.SoundOutput();
                }

                FSLogger.DebugC("currentSoundOutput: %s1, count: %d1", currentSoundOutput, soundOutputData.Count);

                for (int index = 0; index < soundOutputData.Count; index++)
                {
                    if (currentSoundOutput != soundOutputData[index].soundOutputData.soundOutputType)
                    {
                        FSLogger.DebugC("index:%d1,  soundOutputType: %s1", index, soundOutputData[index].soundOutputData.soundOutputType);
                    }
                    else if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.MultiroomLink)
                    {
                        FSLogger.DebugC("index:%d1,  multiRoomSelected: %s1", index, soundOutputData[index].soundOutputData.multiRoomSelected ? "T" : "F");
                        if (soundOutputData[index].soundOutputData.multiRoomSelected)
                        {
                            currentIndex = index;
                        }
                    }
                    else
                    {
                        currentIndex = index;
                    }
                }

                FSLogger.DebugC("currentIndex: %d1", currentIndex);
                CurrentElement = Elements[currentIndex];
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("UpdateCurrentElement failed: %s1", e.Message);
                return false;
            }

            return true;
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("OnCommonConfigChanged key : %s1 /changedValue: %d1", key, changedValue);
            UpdateAllElements();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("OnCommonConfigChanged key : %s1 /changedValue: %s2", key, changedValue);
            UpdateAllElements();
        }

        /// <summary>
        /// Rebuilding is skipped in standby, when the quick setting show state is false, and while
        /// a toggle is pending. In each case the list and indexes stay as they were.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.DebugC("UpdateAllElements");
            if (IsStandByMode())
            {
                FSLogger.DebugC("Skip update stand by powerstate");
            }
            else if (CompSettingCommon.QuickSettingShowState())
            {
                lock (autoLock)
                {
                    if (waitingToggle)
                    {
                        FSLogger.DebugC("waitingToggle");
                        return;
                    }

                    GenerateElements();
                    UpdataAllInformation();
                }
            }
        }

        /// <summary>
        /// UpdateElements runs before the current entry is chosen, and the enable state is updated
        /// after that. forceUpdate lets ToggleSoundOutput run UpdateItem even while
        /// toSelectIndexByTimer is still set. Clearing useCache at the end makes later Run, OnExit
        /// and OnSelected calls take their non-cache paths.
        /// </summary>
        private void UpdataAllInformation(bool forceUpdate = false)
        {
            using (var checkTime = new CheckTime("UpdataAllInformation"))
            {
                UpdateElements();
                UpdateCurrentElement();
                UpdateEnable();
                FSLogger.DebugC("toSelectIndexByTimer: %d1, forceUpdate: %s1", toSelectIndexByTimer, forceUpdate ? "T" : "F");

                // Prevent updating to disable the current speaker when toggle
                if (toSelectIndexByTimer == TO_SELECT_TIMER_NONE || forceUpdate)
                {
                    UpdateItem();
                }

                useCache = false;
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSoundOutput(parent, instanceId);
        }

        /// <summary>
        /// Ignores presses that arrive within selectDelay of the last applied toggle, but still
        /// calls OnSelectedDone. For example, after a toggle to a Bluetooth speaker selectDelay is
        /// 2000, so a press 1500 ms later is dropped.
        /// </summary>
        public override void OnSelected(Element element)
        {
            double durationSelect = DateTime.Now.Subtract(lastSelectTime).TotalMilliseconds;
            FSLogger.ErrorC("selectDelay: %f1, durationSelect: %f2", selectDelay, durationSelect);
            if (durationSelect < selectDelay)
            {
                FSLogger.DebugC("Ignore OnSelected by select dealy");
                BPIFactory.GetExtInstance()?.OnSelectedDone(Node);
                return;
            }

            if (useCache)
            {
                return;
            }

            base.OnSelected(element);

            if (SoundOutputCommon.ShowDisableInfomation())
            {
                return;
            }

            lock (autoLock)
            {
                // An active AuraCast entry is not stepped past; the popup offers to turn
                // broadcasting off instead.
                if (soundOutputData[currentIndex].soundOutputData.soundOutputType == SoundOutputElementCommon.SoundOutput.AuraCast)
                {
                    ShowAuraCastPopup();
                    return;
                }

                // all ok selected will store 'currentIndex'
                previousIndex = currentIndex;
                // Wraps to the start: with 3 entries and currentIndex 2, the next index is 0.
                currentIndex = (currentIndex + 1) % soundOutputData.Count;

                if (SoundOutputCommon.FlagCenterSpeaker)
                {
                    // The cast compares by numeric value, so SoundOutputElementCommon.SoundOutput
                    // and SoundTvOutputRoute must use the same number for each output.
                    SoundTvOutputRoute outputRoute = (SoundTvOutputRoute)soundOutputData[currentIndex].soundOutputData.soundOutputType;
                    if (outputRoute == SoundTvOutputRoute.RECEIVER)
                    {
                        needCheckCM = true;
                    }

                    // Center-mode entries need confirmation first. The timer is stopped so no
                    // earlier pending toggle fires, and OnYes or OnNo continues from the popup.
                    if (outputRoute == SoundTvOutputRoute.WALLCENTERMODE_RECEIVER || outputRoute == SoundTvOutputRoute.CENTER_MODE_EXTERNAL_SPEAKER)
                    {
                        timer.Stop();

                        ShowCenterModePopup();
                        return;
                    }
                }

                // Each press records its target and restarts the timer, so several quick presses
                // apply only the last entry reached.
                toSelectIndexByTimer = currentIndex;
                CurrentElement = Elements[currentIndex];
                FSLogger.ErrorC("previousIndex: %d1, toSelectIndexByTimer: %d2, Count: %d3", previousIndex, currentIndex, soundOutputData.Count);
                UpdateAll();
                waitingToggle = true;
                timer.Stop();
                timer.Start();
            }
        }

        /// <summary>
        /// Accepts the center-mode entry that OnSelected stopped on and schedules it the same way
        /// as a normal press.
        /// </summary>
        private void OnYes()
        {
            lock (autoLock)
            {
                toSelectIndexByTimer = currentIndex;
                CurrentElement = Elements[currentIndex];

                FSLogger.ErrorC("previousIndex: %d1, toSelectIndexByTimer: %d2, Count: %d3", previousIndex, currentIndex, soundOutputData.Count);
                UpdateAll();
                timer.Start();
            }
        }

        /// <summary>
        /// Declines the center-mode entry by stepping one entry further, and once more if that next
        /// entry is also a center-mode route. For example, with 4 entries where index 1 is
        /// WALLCENTERMODE_RECEIVER and index 2 is CENTER_MODE_EXTERNAL_SPEAKER, currentIndex goes
        /// from 1 to 2 and then to 3.
        /// </summary>
        private void OnNo()
        {
            lock (autoLock)
            {
                currentIndex = (currentIndex + 1) % soundOutputData.Count;
                SoundTvOutputRoute soundOutput = (SoundTvOutputRoute)soundOutputData[currentIndex].soundOutputData.soundOutputType;
                //  automatically move to the next item when the center channel popup cancel.
                if (soundOutput == SoundTvOutputRoute.WALLCENTERMODE_RECEIVER || soundOutput == SoundTvOutputRoute.CENTER_MODE_EXTERNAL_SPEAKER)
                {
                    FSLogger.ErrorC("Selected mode is Center mode, Move to next mode");
                    currentIndex = (currentIndex + 1) % soundOutputData.Count;
                }

                toSelectIndexByTimer = currentIndex;
                CurrentElement = Elements[currentIndex];

                FSLogger.ErrorC("previousIndex: %d1, toSelectIndexByTimer: %d2, Count: %d3", previousIndex, currentIndex, soundOutputData.Count);
                UpdateAll();
                timer.Start();
            }
        }

        /// <summary>
        /// The Yes and No buttons route to OnYes and OnNo, which continue from the index OnSelected
        /// left in currentIndex.
        /// </summary>
        private void ShowCenterModePopup()
        {
            List<Button> buttons = null;
            buttons = new List<Button>
            {
                new Button(ResourceSettingHelper.Text("COM_SID_YES"), OnYes),
                new Button(ResourceSettingHelper.Text("COM_SID_NO"), OnNo),
            };

            MessageBox messageBox = new MessageBox(
                ResourceSettingHelper.Text("COM_SID_INFORMATION_KR_AENNAE"),
                ResourceSettingHelper.Text("TV_SID_MLED_CADEC_FUNCTION_CENTER_CH_CONTINUE"),
                buttons,
                0);
            string imagepath = ResourceSettingHelper.GetResourcePath("i_mled_center_speaker_ris.svg");
            messageBox.SetImage(imagepath);
            messageBox.Show();
        }

        /// <summary>
        /// Sets the broadcast status key in the connectivity data to false and then rebuilds the
        /// list.
        /// </summary>
        private void OnAuraCastOK()
        {
            FSLogger.InfoC("OnAuraCastOK");
            connectivityDataManager.Set("db/vd-connectivity-data-mgr/BroadcastStatus", false);
            UpdateAllElements();
        }

        private void OnAuraCastCancel()
        {
            FSLogger.InfoC("OnAuraCastCancel");
        }

        private void ShowAuraCastPopup()
        {
            List<Button> buttons = null;
            buttons = new List<Button>
            {
                new Button(ResourceSettingHelper.Text("COM_SID_OK"), OnAuraCastOK),
                new Button(ResourceSettingHelper.Text("COM_SID_CANCEL"), OnAuraCastCancel),
            };

            MessageBox messageBox = new MessageBox(
                ResourceSettingHelper.Text("COM_SID_AURACAST_CDMAR_DISABLE_AURACAST"),
                ResourceSettingHelper.Text("COM_SID_AURACAST_CDMAR_IPRECEED_AURACAST_MODE_DISALBED_SOUND_OUTPUT_LIST") +
                " " + string.Format(ResourceSettingHelper.Text("COM_SID_AURACAST_MIX_CDMAR_ENABLE_AGAIN_KEEP_MODE"),
                    ResourceSettingHelper.Text("COM_SID_SETTINGS") + " > " +
                        ResourceSettingHelper.Text("SID_SOUND_KR_SUB") + " > " +
                        ResourceSettingHelper.Text("TV_SID_EXPERT_SETTINGS") + " > " +
                        ResourceSettingHelper.Text("COM_SID_AURACAST_CDMAR_FORMAT_NAME")),
                buttons,
                1);
            messageBox.Show();
        }

        /// <summary>
        /// Runs when the timer fires. It clears waitingToggle so rebuilds can resume, applies the
        /// pending index, and reports a KPI selection only when a toggle actually happened. It then
        /// resets the pending index, all under autoLock.
        /// </summary>
        public bool OnTimer()
        {
            lock (autoLock)
            {
                waitingToggle = false;
                if (ToggleSoundOutput())
                {
                    KPIManager.SendSelect(this);
                }
                toSelectIndexByTimer = TO_SELECT_TIMER_NONE;
            }
            return false;
        }

        public override string AcceleratorInfo()
        {
            return "SO_" + SoundOutputCommon.SoundOutput().ToString();
        }

        /// <summary>
        /// Applies the entry at toSelectIndexByTimer and returns true only when a change was
        /// requested. It skips when the target route equals the active output and the index did not
        /// move; with a single entry, a press lands back on index 0, which equals previousIndex.
        /// Before applying, it sets the debounce window that the next OnSelected checks, according
        /// to the route. Any exception is logged and returned as false.
        /// </summary>
        private bool ToggleSoundOutput()
        {
            try
            {
                SoundOutputElementCommon.SoundOutput currentSoundOutput = SoundOutputCommon.SoundOutput();
                FSLogger.DebugC("currentSoundOutput: %s1", currentSoundOutput);
                FSLogger.ErrorC("currentIndex: %d1, previousIndex: %d2, toSelectIndexByTimer: %d3", currentIndex, previousIndex, toSelectIndexByTimer);
                SoundTvOutputRoute soundOutput = (SoundTvOutputRoute)soundOutputData[toSelectIndexByTimer].soundOutputData.soundOutputType;
                FSLogger.ErrorC("soundOutput: %s1, speakerSelection: %s2", soundOutputData[toSelectIndexByTimer].soundOutputData.soundOutputType, soundOutput);

                if ((int)currentSoundOutput == (int)soundOutput && toSelectIndexByTimer == previousIndex)
                {
                    FSLogger.DebugC("same speaker do not toggle");
                    return false;
                }

                lastSelectTime = DateTime.Now;
                switch (soundOutput)
                {
                    case SoundTvOutputRoute.MULTIROOM:
                        selectDelay = IGNORE_SELECT_MULTIROOM_DELAY;
                        break;
                    case SoundTvOutputRoute.BTSPEAKER:
                        selectDelay = IGNORE_SELECT_BT_DELAY;
                        break;
                    case SoundTvOutputRoute.RECEIVER:
                        selectDelay = IGNORE_SELECT_RECEIVER_DELAY;
                        break;
                    default:
                        selectDelay = IGNORE_SELECT_NORMAL_DELAY;
                        break;
                }

                FSLogger.DebugC("lastSelectTime: %s1, selectDelay: %f1", lastSelectTime.ToString(), selectDelay);

                // Multiroom goes through SelectMultiRoomSpeaker instead of ChangeSpeaker; on
                // refusal the index returns to the active entry and the items are forced back.
                if (soundOutput == SoundTvOutputRoute.MULTIROOM)
                {
                    // The active multiroom entry is the one marked multiRoomSelected, not the
                    // entry passed through during repeated presses.
                    int activeIndex = previousIndex;
                    for (int index = 0; index < soundOutputData.Count; index++)
                    {
                        if (soundOutputData[index].soundOutputData.multiRoomSelected)
                        {
                            activeIndex = index;
                        }
                    }

                    // Select Multiroom
                    if (!SelectMultiRoomSpeaker(activeIndex))
                    {
                        currentIndex = activeIndex;
                        UpdataAllInformation(true);
                        return false;
                    }
                }
                else
                {
                    // The Bluetooth info handlers are detached before switching, so info events
                    // during the switch do not rebuild the list. OnLastBTSpekaerConnectChanged
                    // reattaches them once the status is CONNECTED.
                    if (soundOutput == SoundTvOutputRoute.BTSPEAKER)
                    {
                        UnregisterBTInfoHandler();
                    }

                    SoundOutputCommon.ChangeSpeaker(soundOutput);
                }
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// The parameter hides the previousIndex field and holds the active multiroom entry. If
        /// that entry is selected and AcmApi says the link cannot be cancelled, the method returns
        /// false. Otherwise it moves the multiRoomSelected flag from that entry to currentIndex,
        /// and when the two indexes are equal the flag ends up true. Speakers with the push-direct
        /// connection type get a popup; others are selected by writing the offset id to the sound
        /// output config.
        /// </summary>
        private bool SelectMultiRoomSpeaker(int previousIndex)
        {
            // Cancel Multiroom
            if (soundOutputData[previousIndex].soundOutputData.multiRoomSelected)
            {
                if (!AcmApi.CanCancelMultiroomLink())
                {
                    FSLogger.DebugC("Can not cancle multiroom link ignore select key");
                    return false;
                }
            }
            soundOutputData[previousIndex].soundOutputData.multiRoomSelected = false;
            soundOutputData[currentIndex].soundOutputData.multiRoomSelected = true;

            int connectionType = AcmApi.GetSpksConnectionTypeByID(soundOutputData[currentIndex].soundOutputData.multiRoomId);
            FSLogger.DebugC("GetSpksConnectionTypeByID: %d1", connectionType);

            if (connectionType == CONNECTION_SUPPORT_PUSH_DIRECT)
            {
                SoundOutputCommon.ShowPushDirectPopup(soundOutputData[currentIndex].soundOutputData.multiRoomId);
            }
            else
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.INT_CONFIG_SOUND_OUTPUT, soundOutputData[currentIndex].soundOutputData.multiRoomId + MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER);
            }

            return true;
        }

        /// <summary>
        /// The cached flag is read only after UpdateMenuEnable has run for the sound output menu.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SOUND_OUTPUT);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SOUND_OUTPUT, out bool enable);
            SetEnableStatus(enable);
        }

        /// <summary>
        /// Enable-state notifications from the checker are applied directly, without rebuilding the
        /// list.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            SetEnableStatus(changedValue);
        }
    }
}
