/*
 * Drives the quick-setting tile that cycles the TV's sound output on each select press. A press
 * only advances currentIndex and shows the next entry; a one-second timer, restarted on every
 * press, then applies the entry held in toSelectIndexByTimer, so a burst of presses switches the
 * output once. Notifications from config keys, vconf, optical out, speaker routing, Bluetooth, USB
 * sound and MBR mostly funnel into UpdateAllElements, which rebuilds the list unless a toggle is
 * pending. List and index state is changed under autoLock, and handlers are registered in Run and
 * removed in OnExit.
 */
using Tizen.TV.Multimedia;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Accessory.Usbsound;
using Tizen.Tv.App.CoBA.Components.Hotel;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public partial class CompSettingSoundOutput : CompSettingAcceleratorBase, IConfigIntListener, IConfigStrListener, IMbrStateChangedListener, ITimer, IEnableListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.soundoutput";
        /// <summary>
        /// Time between the last select press and the actual output change. OnSelected stops and
        /// restarts the timer, so each press pushes the change back by this amount.
        /// </summary>
        private static readonly uint TIMER_DELAY = 1000; //ms
        /// <summary>
        /// Marks that no selection is waiting for the timer. While toSelectIndexByTimer holds any
        /// other value, UpdataAllInformation leaves the shown item alone unless forced.
        /// </summary>
        private static readonly int TO_SELECT_TIMER_NONE = -1;

        public static readonly string EARJACK_VCONF = "memory/sysman/earjack";

        /// <summary>
        /// Added to the multiroom speaker id before SelectMultiRoomSpeaker writes it to the
        /// selection-index config; for example, id 3 is written as 1003.
        /// </summary>
        private readonly int MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER = 1000;
        /// <summary>
        /// AcmApi connection type for which SelectMultiRoomSpeaker shows the push-direct popup
        /// instead of writing the config.
        /// </summary>
        private readonly int CONNECTION_SUPPORT_PUSH_DIRECT = 1;

        private CSTimer timer = null;
        /// <summary>
        /// Windows in milliseconds during which OnSelected ignores presses after a toggle;
        /// ToggleSoundOutput picks one by target route. Example: after a switch to Bluetooth, a
        /// press 1500 ms later is dropped because 1500 &lt; 2000.
        /// </summary>
        private readonly double IGNORE_SELECT_NORMAL_DELAY = 300;
        private readonly double IGNORE_SELECT_RECEIVER_DELAY = 800;
        private readonly double IGNORE_SELECT_BT_DELAY = 2000;
        private readonly double IGNORE_SELECT_MULTIROOM_DELAY = 1000;

        /// <summary>
        /// lastSelectTime and selectDelay together gate OnSelected. selectDelay starts at 0, so the
        /// first press is not held back by the window.
        /// </summary>
        private DateTime lastSelectTime = DateTime.Now;
        private double selectDelay = 0;

        /// <summary>
        /// Pairs one list entry's UI element with the data it was built from.
        /// </summary>
        private class SoundOutputData
        {
            public Element element;
            public SoundOutputElementCommon.SoundOutputElementData soundOutputData = new SoundOutputElementCommon.SoundOutputElementData();
        }
        /// <summary>
        /// Keys are 0..Count-1 in insertion order, so integer indexes such as currentIndex address
        /// list positions directly.
        /// </summary>
        private Dictionary<int, SoundOutputData> soundOutputData = new Dictionary<int, SoundOutputData>();

        /// <summary>
        /// previousIndex is the index before the latest press, currentIndex is the shown entry, and
        /// toSelectIndexByTimer is the entry the timer will apply.
        /// </summary>
        private int previousIndex = 0;
        private int currentIndex = 0;
        private int toSelectIndexByTimer = TO_SELECT_TIMER_NONE;
        /// <summary>
        /// Lets OnSpeakerChanged refresh without rebuilding the list while the tile is focused.
        /// </summary>
        private bool flagFocus = false;

        private BluetoothAudio bluetoothAudio = new BluetoothAudio();
        /// <summary>
        /// True from a press until the timer fires. Meanwhile UpdateAllElements returns early, so
        /// the list is not rebuilt under the pending index.
        /// </summary>
        private bool waitingToggle = false;
        private ConnectingStatus btConntectionStatus = ConnectingStatus.Connected;
        /// <summary>
        /// Guards the Bluetooth info subscriptions, so RegisterBTInfoHandler and
        /// UnregisterBTInfoHandler can be called repeatedly without adding or removing a handler
        /// twice.
        /// </summary>
        private bool flagBTInfoHandlerRegister = false;

        /// <summary>
        /// Builds the list and picks the active entry before the timer is created; the timer is
        /// then given this instance as its handler.
        /// </summary>
        public CompSettingSoundOutput(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            GenerateElements();
            UpdateCurrentElement();
            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
        }

        /// <summary>
        /// Refreshes under autoLock before subscribing to change notifications; OnExit removes them
        /// again.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            lock (autoLock)
            {
                UpdataAllInformation();
            }
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        /// <summary>
        /// Rebuilds the list each time the tile is shown, subject to the skips in
        /// UpdateAllElements.
        /// </summary>
        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            base.UpdateByOnShow();
            UpdateAllElements();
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
            flagFocus = true;
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            flagFocus = false;
        }

        /// <summary>
        /// Every source registered here ends in UpdateAllElements or a narrower refresh, and
        /// UnregisterUpdateHandler removes the same set. The three vconf keys share
        /// OnVconfCallBack, which reacts only to the earjack key.
        /// </summary>
        private void RegisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.STK_CONFIG_STR_SYSTEM_CURRENTPINST_SPEAKEROUTPUT, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ITK_CONFIG_INT_HIBERNATION_STATE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ITK_CONFIG_INT_SYSTEM_POWERSTATUS, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ITK_CONFIG_INT_SYSTEM_CONDITION_SPRING, this);
            Vconf.NotifyKeyChanged("memory/ssc/is_3dcollobation_supported", OnVconfCallBack, IntPtr.Zero);
            Vconf.NotifyKeyChanged("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name", OnVconfCallBack, IntPtr.Zero);
            Vconf.NotifyKeyChanged(EARJACK_VCONF, OnVconfCallBack, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.TvOpticalOut, OnSPDIFChanged, IntPtr.Zero);
            Audio.speakerChanged += OnSpeakerChanged;
            Singleton<MbrManager>.GetInstance().RegisterEventHandler(this);
            bluetoothAudio.LastBluetoothSpeakerConnectingStatusChangedEventHandler += OnLastBTSpekaerConnectChanged;
            // Bluetooth info handlers go through RegisterBTInfoHandler so the guard flag stays in
            // step. They are dropped during a Bluetooth switch and added again once the last
            // speaker reports Connected.
            RegisterBTInfoHandler();
            UsbSoundApi.UsbSoundStateChanged += OnUsbSoundStateChangeEvent;
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SOUND_OUTPUT, this);
        }

        private void OnUsbSoundStateChangeEvent(object sender, UsbSoundStateChangeEvent e)
        {
            FSLogger.InfoC($"OnUsbSoundStateChangeEvent");
            UpdateAllElements();
        }

        private void OnBTSpekaerInfoChanged(object sender, BtSpkInfoChangedEventArgs e)
        {
            FSLogger.InfoC($"OnBTSpekaerInfoChanged");
            UpdateAllElements();
        }

        private void OnLastBTSpekaerInfoChanged(object sender, LastBtSpkInfoChangedEventArgs e)
        {
            FSLogger.InfoC($"OnLastBTSpekaerInfoChanged");
            UpdateAllElements();
        }

        /// <summary>
        /// Refreshes the elements and the shown item directly, without regenerating the list. On
        /// Connected the info handlers are registered again after the refresh; on any other status
        /// they are removed first, so info events no longer trigger rebuilds.
        /// </summary>
        private void OnLastBTSpekaerConnectChanged(object sender, LastBtSpkConnectingStatusChangedEventArgs e)
        {
            FSLogger.InfoC($"BT Connect Status: {e.Status}");
            btConntectionStatus = e.Status;

            if (btConntectionStatus == ConnectingStatus.Connected)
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
        /// <summary>
        /// Mirrors RegisterUpdateHandler. UnregisterBTInfoHandler does nothing if the Bluetooth
        /// info handlers are already off.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            UsbSoundApi.UsbSoundStateChanged -= OnUsbSoundStateChangeEvent;
            UnregisterBTInfoHandler();
            bluetoothAudio.LastBluetoothSpeakerConnectingStatusChangedEventHandler -= OnLastBTSpekaerConnectChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ITK_CONFIG_INT_SYSTEM_POWERSTATUS, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ITK_CONFIG_INT_SYSTEM_CONDITION_SPRING, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ITK_CONFIG_INT_HIBERNATION_STATE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.STK_CONFIG_STR_SYSTEM_CURRENTPINST_SPEAKEROUTPUT, this);
            Vconf.IgnoreKeyChanged("memory/ssc/is_3dcollobation_supported", OnVconfCallBack);
            Vconf.IgnoreKeyChanged("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name", OnVconfCallBack);
            Vconf.IgnoreKeyChanged(EARJACK_VCONF, OnVconfCallBack);
            SystemSettings.UnsetChangedCb(SystemSettingsKey.TvOpticalOut);
            Audio.speakerChanged -= OnSpeakerChanged;
            Singleton<MbrManager>.GetInstance().UnregisterEventHandler(this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SOUND_OUTPUT, this);
        }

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
            FSLogger.InfoC($"OnSPDIFChanged");
            UpdateAllElements();
        }

        /// <summary>
        /// Only MBR enable and disable events rebuild the list; other event types are only logged.
        /// </summary>
        public void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs)
        {
            FSLogger.DebugC($"[{InstanceID}] {eventArgs.EventType}); {eventArgs.Source} {eventArgs.OldSource}");
            if (eventArgs.EventType == MbrStateEvent.MbrEnabled || eventArgs.EventType == MbrStateEvent.MbrDisabled)
            {
                UpdateAllElements();
            }
        }

        /// <summary>
        /// Reads the key name from the native key node. Only the earjack key triggers a rebuild, so
        /// changes to the dual-mode and Bluetooth speaker name keys are logged and ignored here.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = new VconfKeyNode();
            keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Marshal.PtrToStringAnsi(keyNode.keyname);
            FSLogger.InfoC($"keyNode name: {keyName}");
            if (string.Equals(EARJACK_VCONF, keyName))
            {
                UpdateAllElements();
            }
        }
        /// <summary>
        /// While the tile is focused, only element data and the current index are refreshed and the
        /// list stays intact. When it is not focused, the full rebuild path runs with its standby
        /// and pending-toggle checks.
        /// </summary>
        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            SoundTvOutputRoute changedSpeaker = e.Route;
            FSLogger.ErrorC($"OnSpeakerChanged flagFocus: {(flagFocus ? "T" : "F")}, changedSpeaker: {changedSpeaker}");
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
        /// Finds the entry for the active output: a connected headphone wins, otherwise the route
        /// from SoundOutputCommon is used. The loop keeps the last matching index, and for
        /// multiroom only an entry flagged multiRoomSelected counts. If nothing matches,
        /// currentIndex keeps its prior value. Example: entries [TvSpeaker, LineOut, HeadPhone]
        /// with LineOut active give currentIndex 1. Any exception, such as an index outside
        /// Elements, is logged and reported as false.
        /// </summary>
        private bool UpdateCurrentElement()
        {
            try
            {
                var currentSoundOutput = SoundOutputElementCommon.SoundOutput.TvSpeaker;

                if (SoundOutputCommon.IsHeadPhoneConnected())
                {
                    currentSoundOutput = SoundOutputElementCommon.SoundOutput.HeadPhone;
                }
                else
                {
                    currentSoundOutput = SoundOutputCommon.SoundOutput();
                }

                FSLogger.DebugC("currentSoundOutput: {0}, count: {1}", currentSoundOutput, soundOutputData.Count);

                for (int i = 0; i < soundOutputData.Count; i++)
                {
                    if (currentSoundOutput != soundOutputData[i].soundOutputData.soundOutputType)
                    {
                        FSLogger.DebugC("index:{0},  soundOutputType: {1}", i, soundOutputData[i].soundOutputData.soundOutputType);
                        continue;
                    }

                    if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.MultiroomLink)
                    {
                        FSLogger.DebugC("index:{0},  multiRoomSelected: {1}", i, soundOutputData[i].soundOutputData.multiRoomSelected ? "T" : "F");
                        if (soundOutputData[i].soundOutputData.multiRoomSelected)
                        {
                            currentIndex = i;
                        }
                    }
                    else
                    {
                        currentIndex = i;
                    }
                }

                FSLogger.DebugC($"currentIndex: {currentIndex}");
                CurrentElement = Elements[currentIndex];
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"UpdateCurrentElement failed: {e.Message}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// A change to any watched integer config, such as power or hibernation state, triggers a
        /// full rebuild; the string overload below does the same.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC($"OnCommonConfigChanged key : {key} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC($"OnCommonConfigChanged key : {key} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        /// <summary>
        /// The standby and quick-setting checks run before autoLock is taken. The pending-toggle
        /// check runs inside the lock because OnSelected and OnTimer change waitingToggle under
        /// that same lock.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.DebugC($"UpdateAllElements");

            if (IsStandByMode())
            {
                FSLogger.DebugC("Skip update stand by powerstate");
                return;
            }

            if (!CompSettingCommon.QuickSettingShowState())
            {
                return;
            }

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

        /// <summary>
        /// Refreshes element data, realigns currentIndex and CurrentElement with the active output,
        /// then applies the enable state. UpdateItem is skipped while a selection waits for the
        /// timer, unless forceUpdate is set, as ToggleSoundOutput does after a refused multiroom
        /// change.
        /// </summary>
        private void UpdataAllInformation(bool forceUpdate = false)
        {
            using (new CheckTime($"UpdataAllInformation"))
            {
                UpdateElements();
                UpdateCurrentElement();
                UpdateEnable();

                FSLogger.DebugC($"toSelectIndexByTimer: {toSelectIndexByTimer}, forceUpdate: {(forceUpdate ? "T" : "F")}");
                if (toSelectIndexByTimer == TO_SELECT_TIMER_NONE
                    || forceUpdate)
                {
                    UpdateItem();
                }
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSoundOutput(parent, instanceId);
        }

        /// <summary>
        /// Ignores presses inside the window set by the last toggle, and presses for which the
        /// disabled-information message is shown. When the Bluetooth state config reads off, the
        /// press only shows a message. Otherwise the index advances cyclically; for example, with 4
        /// entries index 3 wraps to 0.
        /// </summary>
        public override void OnSelected(Element element)
        {
            var durationSelect = DateTime.Now.Subtract(lastSelectTime).TotalMilliseconds;
            FSLogger.ErrorC($"selectDelay: {selectDelay}, durationSelect: {durationSelect}");
            if (durationSelect < selectDelay)
            {
                FSLogger.DebugC($"Ignore OnSelected by select dealy");
                return;
            }
            if (SoundOutputCommon.ShowDisableInfomation())
            {
                return;
            }
            lock (autoLock)
            {
                base.OnSelected(element);
                if (FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.BoolKey_Settings_BTState, out bool BTState)
                    && !BTState)
                {
                    string msg = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Message_Performance_All_Speakers_Not_Rec_Bt_On);
                    SoundOutputCommon.ShowMessageBox(msg);
                    return;
                }

                previousIndex = currentIndex;
                currentIndex = (currentIndex + 1) % soundOutputData.Count;

                // A center-mode target is not queued. The timer is stopped and the popup decides
                // through OnYes or OnNo, with currentIndex already pointing at that entry.
                if (SoundOutputCommon.FlagCenterSpeaker)
                {
                    var outputType = soundOutputData[currentIndex].soundOutputData.soundOutputType;
                    if (outputType == SoundOutputElementCommon.SoundOutput.WallCenterModeReceiver ||
                        outputType == SoundOutputElementCommon.SoundOutput.WallCenterModeExternal)
                    {
                        timer.Stop(sync : true);
                        ShowCenterModePopup();
                        return;
                    }
                }

                // Queues the new index and shows it at once; the real switch happens in OnTimer.
                toSelectIndexByTimer = currentIndex;

                CurrentElement = Elements[currentIndex];

                FSLogger.ErrorC($"previousIndex: {previousIndex}, toSelectIndexByTimer: {currentIndex}, Count: {soundOutputData.Count}");
                UpdateAll();
                waitingToggle = true;
                // Stopping before starting restarts the one-second wait, so only the index chosen
                // by the last press in a burst is applied.
                timer.Stop(sync : true);
                timer.Start();
            }
        }

        /// <summary>
        /// Accepts center mode by queuing the index that OnSelected already advanced to, then
        /// starting the timer.
        /// </summary>
        private void OnYes()
        {
            lock (autoLock)
            {
                toSelectIndexByTimer = currentIndex;
                CurrentElement = Elements[currentIndex];
                FSLogger.ErrorC($"previousIndex: {previousIndex}, toSelectIndexByTimer: {currentIndex}, Count: {soundOutputData.Count}");
                UpdateAll();
                timer.Start();
            }
        }

        /// <summary>
        /// Declines center mode by stepping past it, and takes one more step if the next entry is
        /// also center mode. Example: with 5 entries, the center receiver at 2 and center external
        /// at 3, declining at 2 queues index 4.
        /// </summary>
        private void OnNo()
        {
            lock (autoLock)
            {
                currentIndex = (currentIndex + 1) % soundOutputData.Count;
                var outputType = soundOutputData[currentIndex].soundOutputData.soundOutputType;
                if (outputType == SoundOutputElementCommon.SoundOutput.WallCenterModeReceiver ||
                    outputType == SoundOutputElementCommon.SoundOutput.WallCenterModeExternal)
                {
                    FSLogger.ErrorC($"Selected mode is Center mode, Move to next mode");
                    currentIndex = (currentIndex + 1) % soundOutputData.Count;
                }
                toSelectIndexByTimer = currentIndex;

                CurrentElement = Elements[currentIndex];
                FSLogger.ErrorC($"previousIndex: {previousIndex}, toSelectIndexByTimer: {currentIndex}, Count: {soundOutputData.Count}");
                UpdateAll();
                timer.Start();
            }
        }

        /// <summary>
        /// Yes maps to OnYes and No maps to OnNo.
        /// </summary>
        private void ShowCenterModePopup()
        {
            List<Button> buttons = null;
            buttons = new List<Button>
            {
                new Button(ResourceSettingHelper.Text("COM_SID_YES"), OnYes),
                new Button(ResourceSettingHelper.Text("COM_SID_NO"), OnNo),
            };

            var message = new MessageBox(ResourceSettingHelper.Text("COM_SID_INFORMATION_KR_AENNAE"),
                                        ResourceSettingHelper.Text("TV_SID_MLED_CADEC_FUNCTION_CENTER_CH_CONTINUE"),
                                        buttons, 1);

            string imagePath = ResourceSettingHelper.GetResourcePath("i_mled_center_speaker_ris.svg");
            message.SetImage(imagePath);

            message.Show();
        }

        /// <summary>
        /// Clears the pending state and sends a KPI select only when ToggleSoundOutput reports an
        /// actual change.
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

        /// <summary>
        /// Example: an active TvSpeaker output yields "SO_TvSpeaker".
        /// </summary>
        public override string AcceleratorInfo()
        {
            return "SO_" + SoundOutputCommon.SoundOutput().ToString();
        }

        /// <summary>
        /// Applies the queued entry. Its SoundOutput type is cast to SoundTvOutputRoute, so the two
        /// enums must share numeric values. Nothing happens when that route is already active and
        /// the queued index equals the index before the last press. Otherwise the ignore window is
        /// chosen from the target route before switching.
        /// </summary>
        private bool ToggleSoundOutput()
        {
            try
            {
                var currentSoundOutput = SoundOutputCommon.SoundOutput();

                FSLogger.DebugC($"currentSoundOutput: {currentSoundOutput}");

                FSLogger.ErrorC($"currentIndex: {currentIndex}, previousIndex: {previousIndex}, toSelectIndexByTimer: {toSelectIndexByTimer}");

                SoundTvOutputRoute speakerOutput = (SoundTvOutputRoute)soundOutputData[toSelectIndexByTimer].soundOutputData.soundOutputType;

                FSLogger.ErrorC($"soundOutput: {soundOutputData[toSelectIndexByTimer].soundOutputData.soundOutputType}, speakerSelection: {speakerOutput}");

                if ((int)currentSoundOutput == (int)speakerOutput && toSelectIndexByTimer == previousIndex)
                {
                    FSLogger.DebugC($"same speaker do not toggle");
                    return false;
                }

                // The ignore window starts now, before the switch is attempted, and applies even
                // if the multiroom change is refused below.
                lastSelectTime = DateTime.Now;
                switch (speakerOutput)
                {
                    case SoundTvOutputRoute.Multiroom:
                        selectDelay = IGNORE_SELECT_MULTIROOM_DELAY;
                        break;
                    case SoundTvOutputRoute.BluetoothDevice:
                        selectDelay = IGNORE_SELECT_BT_DELAY;
                        break;
                    case SoundTvOutputRoute.Receiver:
                        selectDelay = IGNORE_SELECT_RECEIVER_DELAY;
                        break;
                    default:
                        selectDelay = IGNORE_SELECT_NORMAL_DELAY;
                        break;
                }

                FSLogger.DebugC($"lastSelectTime: {lastSelectTime.ToString()}, selectDelay: {selectDelay}");

                if (speakerOutput == SoundTvOutputRoute.Multiroom)
                {
                    // The active multiroom entry is the one marked multiRoomSelected, not the
                    // entry passed through during repeated presses.
                    int activeIndex = previousIndex;
                    for (int i = 0; i < soundOutputData.Count; i++)
                    {
                        if (soundOutputData[i].soundOutputData.multiRoomSelected)
                        {
                            activeIndex = i;
                        }
                    }

                    // If the link cannot be cancelled, the active index is restored and the view
                    // is redrawn even though a selection is pending.
                    if (!SelectMultiRoomSpeaker(activeIndex))
                    {
                        // currentIndex falls back to the active entry, so the view and the next
                        // press start from the real selection.
                        currentIndex = activeIndex;
                        UpdataAllInformation(true);
                        return false;
                    }
                }
                else
                {
                    // Bluetooth info handlers are dropped for the switch;
                    // OnLastBTSpekaerConnectChanged adds them again when the speaker reports
                    // Connected.
                    if (speakerOutput == SoundTvOutputRoute.BluetoothDevice)
                    {
                        UnregisterBTInfoHandler();
                    }

                    SoundOutputCommon.ChangeSpeaker(speakerOutput);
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
        /// The parameter is the active multiroom entry, not the previousIndex field. If that entry
        /// is linked and the link cannot be cancelled, nothing changes and false is returned.
        /// Otherwise the selected flag moves to currentIndex, and either the push-direct popup is
        /// shown or the speaker id plus the offset is written to the selection-index config.
        /// </summary>
        private bool SelectMultiRoomSpeaker(int previousIndex)
        {
            if (soundOutputData[previousIndex].soundOutputData.multiRoomSelected)
            {
                if (!AcmApi.CanCancelMultiroomLink())
                {
                    FSLogger.DebugC($"Can not cancle multiroom link ignore select key");
                    return false;
                }
            }

            soundOutputData[previousIndex].soundOutputData.multiRoomSelected = false;
            soundOutputData[currentIndex].soundOutputData.multiRoomSelected = true;

            int multiRoomConnectionType = AcmApi.GetSpksConnectionTypeByID(
                                            soundOutputData[currentIndex].soundOutputData.multiRoomId);

            FSLogger.DebugC($"GetSpksConnectionTypeByID: {multiRoomConnectionType}");

            if (multiRoomConnectionType == CONNECTION_SUPPORT_PUSH_DIRECT)
            {
                SoundOutputCommon.ShowPushDirectPopup(soundOutputData[currentIndex].soundOutputData.multiRoomId);
            }
            else
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.ITK_CONFIG_INT_SYSTEM_CURRENTPINST_SPEAKEROUTPUT_SELECTIDX,
                                                soundOutputData[currentIndex].soundOutputData.multiRoomId + MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER);
            }

            return true;
        }

        /// <summary>
        /// The cached menu enable is forced off when the Bluetooth state config reads false; if
        /// that config cannot be read, the cached value stands.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SOUND_OUTPUT);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SOUND_OUTPUT, out bool enable);

            if (enable && FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.BoolKey_Settings_BTState, out bool BTState)
                && !BTState)
            {
                enable = false;
            }

            SetEnableStatus(enable);
        }

        /// <summary>
        /// Enable changes pushed by the checker are applied as given, without the Bluetooth state
        /// check that UpdateEnable adds.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC($"key: {key}, changedValue: {(changedValue ? "T" : "F")}");

            SetEnableStatus(changedValue);
        }
    }
}
