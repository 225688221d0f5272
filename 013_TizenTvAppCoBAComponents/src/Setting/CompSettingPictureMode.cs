/*
 * Drives a quick-settings entry that moves the TV picture mode one step per selection and keeps
 * its displayed element in step with the mode the display service reports. The constructor fills
 * two fixed tables keyed by picture mode. One sorts modes into a cyclable normal group or a dim
 * group, and the other gives each mode its UI type. From these it derives pictureModeData, an
 * index-to-mode list holding either the single active dim mode or the normal modes Avocd reports
 * as available, and turns that list into the Elements array. Run creates the update timer and
 * subscribes to vconf, Avocd, config, TVS-signal and enable-checker callbacks, which go through
 * UpdateAllElements to throttle and regenerate the list on a worker task. Selecting the entry
 * re-syncs currentIndex with the active mode, advances it modulo the list size, may stop at an
 * energy-regulation message box whose buttons continue the cycle, and applies the mode through
 * Avocd.AvocSetPictureMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.Hw;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.OutputInterface;
using Tizen.TV.Service.CoBA.Core.TVService;
using Tizen.TV.Service.CoBA.Core.UI;
using Tizen.TV.Service.CoBA.Core.UI.View;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using static Tizen.TV.Service.CoBA.Core.OutputInterface.OutputInterface;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingPictureMode : CompSettingAcceleratorBase, IConfigIntListener, ITimer, IEnableListener, ITvsSignalListener
    {
        /// <summary>
        /// Class id handed to the base constructor; Alloc creates instances under this id.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.picturemode";
        /// <summary>
        /// Period given to the library timer created in Run. While that timer runs, further refresh
        /// requests are folded into one trailing regeneration performed by OnTimer.
        /// </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 800;

        /// <summary>
        /// NormalType modes are the candidates listed together and cycled through. A Dim mode, when
        /// it is the active one, replaces the whole list with a single entry.
        /// </summary>
        private enum PictureType
        {
            NormalType,
            Dim
        }

        /// <summary>
        /// Pairs a picture mode with the element built for it, so the list order and the Elements
        /// array can be produced from the same entries.
        /// </summary>
        private struct PictureModeData
        {
            public PictureModeCommon.PictureMode pictureMode;
            public Element element;
        }
        /// <summary>
        /// Index-to-mode list that the cycling works on. UpdateDimData and UpdateNormalData fill
        /// its keys as 0..Count-1 with no gaps, which GenerateElements, PictureModeSet and the
        /// modulo arithmetic in the toggle paths rely on. It is cleared and refilled by
        /// GenerateData under autoLock, possibly on a worker thread.
        /// </summary>
        private Dictionary<int, PictureModeData> pictureModeData = new Dictionary<int, PictureModeData>();

        private Dictionary<int, PictureModeData> tempModeData = new Dictionary<int, PictureModeData>();

        /// <summary>
        /// Position of the selected mode in pictureModeData and Elements. GenerateData resets it to
        /// 0, GenerateElements moves it to the active mode, and the toggle paths advance it modulo
        /// the list size.
        /// </summary>
        private int currentIndex = 0;
        private CSTimer updateTimer = null;
        /// <summary>
        /// Set when UpdateAllElements starts a regeneration and its timer, and cleared in OnTimer;
        /// while it is true, new requests only restart the timer.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// Records that at least one refresh arrived while the timer was running, so OnTimer runs
        /// one more regeneration when it fires.
        /// </summary>
        private bool updateRequested = false;

        /// <summary>
        /// Built once in the constructor. Its NormalType entries seed the availability query sent
        /// to Avocd, and its Dim entries decide whether the single-entry list is used.
        /// </summary>
        private Dictionary<PictureModeCommon.PictureMode, PictureType> pictureTypeData = new Dictionary<PictureModeCommon.PictureMode, PictureType>();
        /// <summary>
        /// Maps a mode to the UI type its element shows. A mode missing here makes OnSelected and
        /// OnVconfCallBack return early, and ElementByPictureMode falls back to a Dynamic element.
        /// </summary>
        private Dictionary<PictureModeCommon.PictureMode, ResourcePictureMode.UIType> pictureUiData = new Dictionary<PictureModeCommon.PictureMode, ResourcePictureMode.UIType>();

        /// <summary>
        /// The two tables must be filled before GenerateData, because UpdateDimData,
        /// UpdateNormalData and ElementByPictureMode read them. GenerateElements needs the data
        /// GenerateData has just produced.
        /// </summary>
        public CompSettingPictureMode(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Both initializers read the ProfessionalMonitor config and
            // FSSystemProperty.IsProjector with the same guards, so the two tables cover the same
            // optional modes.
            InitializePictureTypeData();
            InitializePictureUiData();

            GenerateData();
            GenerateElements();
        }

        ~CompSettingPictureMode()
        {
        }

        /// <summary>
        /// Creates the timer before RegisterUpdateHandler, because the subscribed callbacks reach
        /// UpdateAllElements, which starts and stops updateTimer.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            try
            {
                // If the library cannot supply a timer, the error is only logged and Run goes on
                // with the subscriptions and the element update.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Can't create timer {e.Message}");
            }

            // Uses the default force value, so UpdateEnable also runs once to set the initial
            // enabled state.
            RegisterUpdateHandler();

            // Redraws the elements built in the constructor while holding the same lock that
            // guards pictureModeData.
            lock (autoLock)
            {
                UpdateElements();
            }
        }

        /// <summary>
        /// Drops every subscription made in Run, after the base class has handled its own exit.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        /// <summary>
        /// Refreshes through UpdateAllElements, so the refresh is throttled and is skipped in
        /// standby or when quick settings are not showing.
        /// </summary>
        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            base.UpdateByOnShow();
            UpdateAllElements();
        }

        public override string VoiceSelectCommandSid()
        {
            return "UID_P_MODE";
        }

        /// <summary>
        /// Focus is kept only when CheckMenuReturnType matches the picture-setup menu name given
        /// here.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            return CheckMenuReturnType("eden-picture-setup");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingPictureMode(parent, instanceId);
        }

        /// <summary>
        /// Entry point for a user selection. NewHome is treated as Standard, matching
        /// GenerateElements, which shows only Standard for NewHome. A mode with no UI entry ends
        /// the call without a change, and so does a true result from ShowDisableInfomation for the
        /// mode's UI type. Otherwise TogglePictureMode moves to the next mode. Exceptions from any
        /// step are logged and swallowed.
        /// </summary>
        public override void OnSelected(Element element)
        {
            try
            {
                base.OnSelected(element);
                PictureModeCommon.PictureMode currentPictureMode = PictureModeCommon.CurrentPictureMode();
                if (currentPictureMode == PictureModeCommon.PictureMode.NewHome)
                {
                    currentPictureMode = PictureModeCommon.PictureMode.Standard;
                }
                if (!pictureUiData.ContainsKey(currentPictureMode))
                {
                    return;
                }
                if (PictureModeCommon.ShowDisableInfomation(pictureUiData[currentPictureMode]))
                {
                    return;
                }
                TogglePictureMode();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Applies the mode at currentIndex, then focuses and redraws. CurrentElement is assigned
        /// only after PictureModeSet, because that call may replace Elements with a freshly built
        /// array.
        /// </summary>
        private void UpdatePictureMode()
        {
            PictureModeSet();
            // currentIndex must already be valid for Elements; the callers set it modulo
            // pictureModeData.Count before coming here.
            CurrentElement = Elements[currentIndex];
            UpdateItem();
            KPIManager.SendSelect(this);
        }

        /// <summary>
        /// The enum value is appended by its name through string concatenation, so Standard yields
        /// "PM_Standard".
        /// </summary>
        public override string AcceleratorInfo()
        {
            return "PM_" + PictureModeCommon.CurrentPictureMode();
        }

        /// <summary>
        /// Each source hooked up here leads to a refresh. The vconf key goes to OnVconfCallBack,
        /// the four Avocd events, the calibration config key and the TVS signal go to
        /// UpdateAllElements, and the enable checker goes to OnChange(string, bool). The force flag
        /// controls whether the enabled state is recomputed at once.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            FSLogger.DebugC("Step 1");
            // The native callback receives a key node pointer, which OnVconfCallBack unpacks only
            // to log the key name.
            Vconf.NotifyKeyChanged("memory/detection/game", OnVconfCallBack, IntPtr.Zero);

            FSLogger.DebugC("Step 2");
            // The event arguments are only logged by these handlers; each change simply triggers a
            // full regeneration through UpdateAllElements.
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Avocd.AiTechIlluminationStatus += OnAvocIlluminationChanged;
            Avocd.HdrModeChanged += OnAvocHdrModeChanged;
            Avocd.FmmSignalStatus += OnAvocFmmChanged;

            FSLogger.DebugC("Step 3");
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.PICTURE_CALIBRATION_MODE, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.AIPQ_PICTURE_CALIBRATION_COMPLETED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, this);
            if (force)
            {
                UpdateEnable();
            }
        }

        /// <summary>
        /// Mirrors RegisterUpdateHandler so that no callback reaches this component after OnExit.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            Vconf.IgnoreKeyChanged("memory/detection/game", OnVconfCallBack);
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Avocd.AiTechIlluminationStatus -= OnAvocIlluminationChanged;
            Avocd.HdrModeChanged -= OnAvocHdrModeChanged;
            Avocd.FmmSignalStatus -= OnAvocFmmChanged;

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PICTURE_CALIBRATION_MODE, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.AIPQ_PICTURE_CALIBRATION_COMPLETED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, this);
        }

        /// <summary>
        /// Called from native code when the game-detection key changes, so every step is inside a
        /// try block that logs exceptions. It refreshes only when the active mode's UI type is one
        /// of the three dim types checked below. It then redraws the existing elements through
        /// UpdateElements and UpdateItem, without regenerating the list or touching the timer.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                // Copies the native key node into a managed struct and reads its ANSI key name
                // pointer, used only for the log line.
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string keyname = Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.InfoC($"keyNode name: {keyname}");
                PictureModeCommon.PictureMode pictureMode = PictureModeCommon.CurrentPictureMode();
                FSLogger.InfoC($"Current Picture Mode: {FSLogger.GetEnumName(pictureMode)}");
                // The check uses the raw current mode with no NewHome mapping, so a mode without a
                // UI entry ends the callback here.
                if (!pictureUiData.ContainsKey(pictureMode))
                {
                    FSLogger.DebugC($"pictureUiData do not contain: {FSLogger.GetEnumName(pictureMode)}");
                    return;
                }
                FSLogger.InfoC($"Current Picture UI type: {FSLogger.GetEnumName(pictureUiData[pictureMode])}");
                // Only Dimstandard_UHD, Dimmovie_UHD and DimFreeSync_UHD qualify. Dim modes mapped
                // to DimGame_UHD, the eye saver types or TVAccess do not cause a redraw here.
                if (pictureUiData[pictureMode] == ResourcePictureMode.UIType.Dimstandard_UHD || pictureUiData[pictureMode] == ResourcePictureMode.UIType.Dimmovie_UHD || pictureUiData[pictureMode] == ResourcePictureMode.UIType.DimFreeSync_UHD)
                {
                    UpdateElements();
                    UpdateItem();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Config listener; every key except PICTURE_CALIBRATION_MODE is ignored.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            string keyName = FSLogger.GetEnumName(key);
            FSLogger.DebugC($"OnCommonConfigChanged key : {keyName} /changedValue: {changedValue}");
            switch (key)
            {
                case FSConfigAdapter.IntKey.PICTURE_CALIBRATION_MODE:
                    UpdateAllElements();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The subscription covers one signal type, and any other signal is ignored, so the list is
        /// rebuilt only after a calibration completes.
        /// </summary>
        public void OnTvsSignalReceived(Tizen.TV.Broadcast.TVService.Types.SignalType signal)
        {
            FSLogger.DebugC($"OnTvsSignalReceived signal: {FSLogger.GetEnumName(signal)}");
            if (signal != Tizen.TV.Broadcast.TVService.Types.SignalType.AIPQ_PICTURE_CALIBRATION_COMPLETED)
            {
                return;
            }
            UpdateAllElements();
        }

        /// <summary>
        /// Any picture mode change reported by Avocd, including one made by this component through
        /// PictureModeSet, leads to a throttled regeneration.
        /// </summary>
        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC($"OnAvocPictureModeChanged ");
            UpdateAllElements();
        }

        private void OnAvocIlluminationChanged(object sender, AvocAiTechIlluminationStatusEventArgs e)
        {
            // The null-conditional logs -1 when the event arguments are missing; the handler
            // refreshes either way.
            FSLogger.DebugC($"OnAvoicIlluminationChanged: {e?.Option ?? -1}");
            UpdateAllElements();
        }

        private void OnAvocHdrModeChanged(object sender, AvocHdrModeChangedEventArgs e)
        {
            FSLogger.DebugC($"OnAvocHdrModeChanged: {e?.Option ?? -1}");
            UpdateAllElements();
        }

        private void OnAvocFmmChanged(object sender, AvocFmmSignalStatusEventArgs e)
        {
            FSLogger.DebugC($"OnAvocFmmChanged: {e?.Option ?? -1}");
            UpdateAllElements();
        }

        /// <summary>
        /// Throttles refresh requests around updateTimer. The first request regenerates at once and
        /// starts the timer, later requests while it runs set updateRequested and restart it, and
        /// OnTimer performs one trailing regeneration. For example, five events arriving close
        /// together give one regeneration for the first and one more after the timer finally
        /// expires.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.DebugC($"UpdateAllElements");
            // No refresh is queued while in standby; nothing is remembered for later.
            if (IsStandByMode())
            {
                FSLogger.DebugC($"Skip update stand by powerstate");
                return;
            }
            // Nothing is queued while quick settings are hidden either; UpdateByOnShow refreshes
            // once the panel is shown.
            if (!CompSettingCommon.QuickSettingShowState())
            {
                return;
            }
            FSLogger.DebugC($"timerInProgress:{(timerInProgress ? 'T' : 'F')}");
            // updateRequested is a single flag, so any number of requests during the timer window
            // collapse into one pending regeneration.
            if (timerInProgress)
            {
                updateRequested = true;

                //reset the timer
                updateTimer.Stop(true);
                updateTimer.Start();
            }
            else
            {
                // The timer starts before the regeneration, so requests arriving while it runs on
                // the worker task are treated as pending.
                updateTimer.Start();
                timerInProgress = true;
                lock (autoLock)
                {
                    // Because the async method returns at its first await, this lock covers only
                    // the call up to the Task.Run hand-off. GenerateData then takes autoLock
                    // itself on the worker thread.
                    UpdateAllElementsAsync();
                }
            }
        }

        /// <summary>
        /// Moves GenerateData, which queries Avocd, off the calling thread. After the await,
        /// building Elements and updating the enabled state continue on the synchronization context
        /// captured at the await, if one exists. Being async void, the caller cannot wait for it to
        /// finish.
        /// </summary>
        private async void UpdateAllElementsAsync()
        {
            FSLogger.DebugC($"UpdateAllElementsAsync");
            // Only data generation runs on the worker; element and enable updates run after it
            // completes, so they see the new pictureModeData.
            await Task.Run(() =>
            {
                GenerateData();
            });
            // Reads pictureModeData through a copy taken under autoLock, so it does not race with
            // a later GenerateData clearing the shared dictionary.
            GenerateElements();
            UpdateEnable();
        }

        /// <summary>
        /// Rebuilds pictureModeData from scratch. The HDR type in PictureModeCommon is refreshed
        /// first, then currentIndex is reset to 0 and the dim check runs before the normal listing.
        /// After a normal return the dictionary holds at least one entry, because the dim path adds
        /// one and the normal path falls back to Standard when nothing is available.
        /// </summary>
        private void GenerateData()
        {
            FSLogger.DebugC($"");
            // Runs before the lock, so the PictureModeCommon call is not serialized with other
            // users of autoLock.
            PictureModeCommon.UpdateHdrType();
            lock (autoLock)
            {
                currentIndex = 0;

                pictureModeData.Clear();

                // A dim active mode yields a one-entry list; otherwise the available normal modes
                // are listed.
                if (!UpdateDimData(pictureModeData))
                {
                    UpdateNormalData(pictureModeData);
                }
            }
        }

        /// <summary>
        /// Turns pictureModeData into Elements and points CurrentElement at the active mode. If the
        /// data is empty it returns and leaves Elements as they were. For NewHome the copy is
        /// replaced by a single Standard entry. For example, with entries {0: Dynamic, 1: Standard,
        /// 2: Movie} and Movie active, Elements has three items and currentIndex becomes 2.
        /// </summary>
        private void GenerateElements()
        {
            FSLogger.DebugC($"");

            Dictionary<int, PictureModeData> tempModeData;

            // The copy is taken inside the lock, and the rest of the method works only on that
            // copy.
            lock (autoLock)
            {
                if (pictureModeData.Count == 0)
                {
                    FSLogger.ErrorC($"PictureModeData is empty");
                    return;
                }
                FSLogger.DebugC($"GenerateElements pictureModeData count: {pictureModeData.Count}");
                // This local copy shadows the field of the same name; all writes below go to the
                // local dictionary.
                tempModeData = new Dictionary<int, PictureModeData>(pictureModeData);
            }

            PictureModeCommon.PictureMode curretnPictureMode = PictureModeCommon.CurrentPictureMode();
            // NewHome is shown as Standard alone, consistent with OnSelected treating NewHome as
            // Standard.
            if (curretnPictureMode == PictureModeCommon.PictureMode.NewHome)
            {
                curretnPictureMode = PictureModeCommon.PictureMode.Standard;
                tempModeData.Clear();
                PictureModeData tempData = new PictureModeData()
                {
                    pictureMode = PictureModeCommon.PictureMode.Standard,
                    element = ElementByPictureMode(PictureModeCommon.PictureMode.Standard)
                };
                tempModeData.Add(0, tempData);
            }

            // The loop reads keys 0..Count-1, so a gap in the keys would throw
            // KeyNotFoundException.
            Elements = new Element[tempModeData.Count];

            for (int i = 0; i < tempModeData.Count; i++)
            {
                Elements[i] = tempModeData[i].element;
                // If no entry matches the active mode, currentIndex keeps its earlier value, which
                // is 0 right after GenerateData.
                if (curretnPictureMode == tempModeData[i].pictureMode)
                {
                    currentIndex = i;
                }
            }

            FSLogger.DebugC($"currentIndex: {currentIndex}");
            // Elements has at least one item here, because an empty copy returned earlier and the
            // NewHome branch adds one.
            CurrentElement = Elements[currentIndex];
        }

        /// <summary>
        /// Returns true and adds the active mode at key 0 only when the active mode is in the Dim
        /// group; otherwise it adds nothing and returns false. The caller passes a just-cleared
        /// dictionary, so Add with key 0 cannot collide.
        /// </summary>
        private bool UpdateDimData(Dictionary<int, PictureModeData> modeData)
        {
            // For dim modes, there is only current picture mode
            PictureModeCommon.PictureMode currentPictureMode = PictureModeCommon.CurrentPictureMode();

            // Check if current picture mode exists in dim type data
            IEnumerable<PictureModeCommon.PictureMode> dimModeIds = pictureTypeData
            .Where(p => p.Value == PictureType.Dim)
            .Select(p => p.Key);

            // Linear scan of the Dim group; the first match ends the search, which is enough
            // because table keys are unique.
            foreach (var mode in dimModeIds)
            {
                if (mode == currentPictureMode)
                {
                    PictureModeData dimModeData = new PictureModeData()
                    {
                        pictureMode = mode,
                        element = ElementByPictureMode(mode)
                    };
                    // A dim mode is never listed with others, so selecting the entry while a dim
                    // mode is active cycles within one entry.
                    modeData.Add(0, dimModeData);
                    FSLogger.DebugC($"Dim Picture mode: {FSLogger.GetEnumName(mode)}");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks Avocd which NormalType modes are available and lists them. Every candidate is sent
        /// as a mode number with value -1, and after the call an entry whose value is 1 counts as
        /// available. Available modes get indices 0, 1, 2 in the enumeration order of the returned
        /// dictionary. For example, if Dynamic, Standard and FilmMaker come back as 1 and Movie as
        /// 0, the list becomes {0: Dynamic, 1: Standard, 2: FilmMaker}.
        /// </summary>
        private void UpdateNormalData(Dictionary<int, PictureModeData> modeData)
        {
            int index = 0;
            // Keys are the integer values of the picture mode enum, which is why they are cast
            // back to PictureModeCommon.PictureMode below.
            Dictionary<int, int> calUpdateData = new Dictionary<int, int>();

            foreach (KeyValuePair<PictureModeCommon.PictureMode, PictureType> tempMode in pictureTypeData)
            {
                if (tempMode.Value == PictureType.NormalType)
                {
                    // Only NormalType modes are queried; Dim modes never enter this list.
                    calUpdateData.Add((int)tempMode.Key, -1);
                }
            }

            LibavocEnum.AvocErrore ret = LibavocEnum.AvocErrore.NotSupport;
            // The blocking Avocd call runs inside a CheckDeadlock scope labelled with this
            // method's name. The dictionary is passed by ref so Avocd can return its results in
            // it.
            using (new CheckDeadlock("UpdateNormalData"))
            {
                // ret starts as NotSupport and is overwritten by the call, so the results are read
                // only on a reported success.
                ret = Avocd.AvocCheckPictureModeByGroup(ref calUpdateData);
            }

            Dictionary<int, int> calUpdateCache = new Dictionary<int, int>();

            if ((ret == LibavocEnum.AvocErrore.Success) || (ret == LibavocEnum.AvocErrore.Success))
            {
                foreach (KeyValuePair<int, int> data in calUpdateData)
                {
                    // Values other than 1, including the untouched -1, leave the mode out of the
                    // list.
                    if (data.Value != 1)
                    {
                        continue;
                    }
                    FSLogger.InfoC($"AvocPictureModee: {FSLogger.GetEnumName((LibavocEnum.AvocPictureModee)data.Key)}");

                    PictureModeData tempData = new PictureModeData()
                    {
                        pictureMode = (PictureModeCommon.PictureMode)data.Key,
                        element = ElementByPictureMode((PictureModeCommon.PictureMode)data.Key)
                    };
                    modeData.Add(index++, tempData);
                    calUpdateCache.Add(data.Key, 1);
                }
            }

            // When Avocd fails or reports no available mode, a single Standard entry is added so
            // the list is never empty.
            if (modeData.Count == 0)    // AVOC is not ready case
            {
                FSLogger.ErrorC($"AVOC not ready case, add default data: {FSLogger.GetEnumName(ret)}");
                PictureModeData tempData = new PictureModeData()
                {
                    pictureMode = PictureModeCommon.PictureMode.Standard,
                    element = ElementByPictureMode(PictureModeCommon.PictureMode.Standard)
                };

                modeData.Add(index++, tempData);
                calUpdateCache.Add(65537, 1);
            }
            // Passes the set of listed modes, each mapped to 1, to PictureModeCommon after either
            // path has filled it.
            PictureModeCommon.UpdateCallibrate(calUpdateCache);
        }

        /// <summary>
        /// Builds a new element on every call, with the mode's UI type and the current
        /// settingEnable value. For a mode missing from pictureUiData the element is built for
        /// Dynamic, so its mode can differ from the pictureMode stored beside it in the data.
        /// </summary>
        private Element ElementByPictureMode(PictureModeCommon.PictureMode pictureMode)
        {
            if (pictureUiData.ContainsKey(pictureMode))
            {
                return new PictureModeElement(this, pictureUiData[pictureMode], settingEnable, pictureMode);
            }
            else
            {
                FSLogger.DebugC($"Wrong Picture Mode: {FSLogger.GetEnumName(pictureMode)}");
                // This fallback element carries the Dynamic mode and UI type regardless of the
                // requested mode.
                return new PictureModeElement(this, ResourcePictureMode.UIType.Dynamic_UHD, settingEnable, PictureModeCommon.PictureMode.Dynamic); // Exception Case
            }
        }

        /// <summary>
        /// Moves to the next mode in the list. currentIndex is first re-synced with the mode that
        /// is actually active, since the mode can change outside this component. If the active mode
        /// is not listed, FirstOrDefault yields a default pair whose key is 0, so cycling continues
        /// from index 0. For example, with 4 entries and the active mode at 3, the next index is 0.
        /// </summary>
        private void TogglePictureMode()
        {
            using (new CheckDeadlock("TogglePictureMode"))
            {
                try
                {
                    PictureModeCommon.PictureMode currentMode = PictureModeCommon.CurrentPictureMode();
                    FSLogger.DebugC($"Previous currentIndex: {currentIndex}");

                    int currentIndex_temp = 0;
                    lock (autoLock)
                    {
                        // The index and count are read under the same lock, so both come from one
                        // version of pictureModeData.
                        currentIndex = pictureModeData.Where(obj => obj.Value.pictureMode == currentMode).FirstOrDefault().Key;
                        currentIndex_temp = pictureModeData.Count;
                    }

                    FSLogger.DebugC($"Adjust currentIndex: {currentIndex}");
                    // A list of one entry gives nextIndex 0 again, so the same mode is re-applied.
                    int nextIndex = (currentIndex + 1) % currentIndex_temp;

                    // Energy Regulation Mode
                    if (EnergyRegulationCheck(nextIndex))
                    {
                        // The message box has been queued, and the change now waits for OK or
                        // Cancel; currentIndex still points at the active mode.
                        return;
                    }

                    // currentIndex is advanced only after the check passes, so PictureModeSet
                    // applies the mode that was checked.
                    currentIndex = nextIndex;
                    UpdatePictureMode();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Returns false at once unless CompSettingCommon.FlagEnergyRegulation is set. Otherwise it
        /// looks up the mode at nextIndex and, for the modes listed in the switch, queues a message
        /// box naming that mode and returns true. Any other mode, such as the Eco family,
        /// PcStandard or the professional modes, returns false and the switch goes ahead.
        /// </summary>
        private bool EnergyRegulationCheck(int nextIndex)
        {
            if (!CompSettingCommon.FlagEnergyRegulation)
            {
                return false;
            }

            PictureModeCommon.PictureMode pictureMode = PictureModeCommon.PictureMode.Dynamic;
            lock (autoLock)
            {
                // Throws KeyNotFoundException if nextIndex is not a key; both callers catch and
                // log exceptions.
                pictureMode = pictureModeData[nextIndex].pictureMode;
            }

            FSLogger.InfoC($"EnergyRegulationCheck: {nextIndex}, picture Mode: {FSLogger.GetEnumName(pictureMode)}");

            // Several modes share one label text, so a message shows the same name for a mode's
            // plain, multiview and HDR variants.
            switch (pictureMode)
            {
                case PictureModeCommon.PictureMode.Dynamic:
                case PictureModeCommon.PictureMode.MultiviewDynamic:
                case PictureModeCommon.PictureMode.DynamicHdr:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_DYNAMIC"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.Standard:
                case PictureModeCommon.PictureMode.MultiviewStandard:
                case PictureModeCommon.PictureMode.StandardHdr:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_STANDARD_KR_PICTURE_MALEID"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.Entertain:
                case PictureModeCommon.PictureMode.DynamicPcHdr:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_ENTERTAIN"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.FilmMaker:
                case PictureModeCommon.PictureMode.FilmMakerHdr:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_PICTURE_FLIMMAKER_MODE"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.Movie:
                case PictureModeCommon.PictureMode.MultiviewMovie:
                case PictureModeCommon.PictureMode.MovieHdr:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_MOVIE"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.RetailBright:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_BRIGHT"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.RetailDark:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_DARK"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.CalDay:
                case PictureModeCommon.PictureMode.CalDayHdr:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_CAL_DAY"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.CalNight:
                case PictureModeCommon.PictureMode.CalNightHdr:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_CAL_NIGHT"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.AdativePicture:
                case PictureModeCommon.PictureMode.AdativePictureHdr:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_PRIVACY_CBJUL_OPTIMIZED"));
                        return true;
                    }
                case PictureModeCommon.PictureMode.ComfortPicture:
                case PictureModeCommon.PictureMode.ComfortPictureHdr:
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_PRIVACY_CBJUL_COMFORT"));
                        return true;
                    }
                // Falling through to false lets the caller apply the mode without a prompt.
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Applies the mode at currentIndex through Avocd and saves it. The Avocd return value is
        /// only logged. Game modes also store a value in the AI_BRIGHTNESS_LAST_ITEM config: 1 for
        /// Game and PcGame, 7 for GameHdr and PcGameHdr, and nothing for other modes. Empty data
        /// ends the call before anything is applied.
        /// </summary>
        private void PictureModeSet()
        {
            Dictionary<int, PictureModeData> tempModeData;

            // The copy is taken inside the lock; the Avocd call and config write run outside it.
            lock (autoLock)
            {
                if (pictureModeData.Count == 0)
                {
                    FSLogger.ErrorC($"PictureModeData is empty");
                    return;
                }
                tempModeData = new Dictionary<int, PictureModeData>(pictureModeData);
            }

            FSLogger.DebugC($"Set currentIndex: {currentIndex}, pictureMode: {FSLogger.GetEnumName(tempModeData[currentIndex].pictureMode)}");
            // currentIndex must be a key in the copy; the callers compute it modulo the list size
            // just before calling.
            int ret = Avocd.AvocSetPictureMode(tempModeData[currentIndex].pictureMode, LibavocEnum.AvocSaveTypee.Save);
            FSLogger.DebugC($"AvocSetPictureMode return: {ret}");
            // -1 means no game mode was selected, and in that case the config is left unchanged.
            int GamePictureMode = -1;
            switch (tempModeData[currentIndex].pictureMode)
            {
                case PictureModeCommon.PictureMode.Game:
                case PictureModeCommon.PictureMode.PcGame:
                    GamePictureMode = 1;
                    break;
                case PictureModeCommon.PictureMode.GameHdr:
                case PictureModeCommon.PictureMode.PcGameHdr:
                    GamePictureMode = 7;
                    break;
                default:
                    break;
            }

            // Only the four game modes in the switch write this config key.
            if (GamePictureMode != -1)
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.AI_BRIGHTNESS_LAST_ITEM, GamePictureMode);
            }

            // Update UI if needed
            if ((Elements == null) || (Elements.Length != tempModeData.Count))
            {
                FSLogger.DebugC($"Elements.Length:  {Elements?.Length ?? -1}, make Elements");
                // Elements are rebuilt only when missing or of a different length from the data.
                // Same-length lists keep their existing elements, and the caller then points
                // CurrentElement into whichever array is current.
                Elements = new Element[tempModeData.Count];
                for (int i = 0; i < tempModeData.Count; i++)
                {
                    Elements[i] = tempModeData[i].element;
                }
                // Redraws after the rebuild so the view matches the new Elements array.
                UpdateElements();
            }
        }

        /// <summary>
        /// Builds an OK/Cancel warning whose text inserts the mode label into the format string as
        /// argument 0. OK is wired to OnOkButtonSelected and Cancel to OnCancelButtonSelected. The
        /// box is not shown inline: creating and showing it is posted through FSEventManager.Send
        /// at normal priority, with the lambda capturing the prepared title, text and buttons.
        /// </summary>
        private void ShowEnergyRegulationMessageBox(string option)
        {
            List<Button> listButtons = new List<Button>
            {
                /*OK*/
                new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.BUTTON_OK), OnOkButtonSelected),
                /* Cancel */
                new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.BUTTON_CANCEL), OnCancelButtonSelected),
            };

            string title = ResourcePictureMode.Text(ResourcePictureMode.TextType.POP_WARNING);

            // string.Format places the mode label given by EnergyRegulationCheck into the resource
            // text.
            string contents = string.Format(ResourcePictureMode.Text(ResourcePictureMode.TextType.POP_MSG_AUTOMATICALLY_CHANGE), option);

            // The MessageBox is created inside the posted callback, so it is shown when
            // FSEventManager runs that callback, not when this method returns.
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(o =>
            {
                MessageBox pop = new MessageBox(title, contents, listButtons, 0, DimType.TVGeneral);
                pop.Show();
            }), null, FSEventManager.Priority.NORMAL);
        }

        /// <summary>
        /// Accepting the warning applies the mode that triggered it, with no second check.
        /// TogglePictureMode left currentIndex at the active mode c and tested c+1, so stepping
        /// once here lands on that same mode. For example, with 4 entries and c = 3, OK applies
        /// index 0. An empty list returns without change.
        /// </summary>
        private void OnOkButtonSelected()
        {
            try
            {
                if (pictureModeData.Count == 0)
                {
                    FSLogger.Debug($"pictureModeData count: {pictureModeData.Count}");
                    return;
                }
                // Reads pictureModeData without autoLock; a list regenerated while the box was
                // open can change what this index points to.
                currentIndex = (currentIndex + 1) % pictureModeData.Count;
                UpdatePictureMode();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Declining steps currentIndex onto the refused mode and then checks the mode after it. If
        /// that one is also regulated, another box appears, so repeated Cancel walks through the
        /// list. For example, with 4 entries, active index 0 and index 1 refused, Cancel sets
        /// currentIndex to 1, tests index 2, and applies it if the check passes.
        /// </summary>
        private void OnCancelButtonSelected()
        {
            try
            {
                if (pictureModeData.Count == 0)
                {
                    FSLogger.Debug($"pictureModeData count: {pictureModeData.Count}");
                    return;
                }
                // This first step moves currentIndex from the active mode to the refused one, so
                // the next index computed below skips past it.
                currentIndex = (currentIndex + 1) % pictureModeData.Count;
                int nextIndex = (currentIndex + 1) % pictureModeData.Count;

                // A regulated mode here leaves currentIndex on the refused entry and queues
                // another box; its OK then applies this mode.
                if (EnergyRegulationCheck(nextIndex))
                {
                    return;
                }

                currentIndex = nextIndex;
                UpdatePictureMode();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Has the enable checker recompute the menu's state first, then reads the cached flag it
        /// produced and applies it to this component.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PICTURE_MODE_MENU_ID);
            bool flag_enable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, out flag_enable);
            SetEnableStatus(flag_enable);
        }

        /// <summary>
        /// Enable-checker callback; the new value is applied directly, with no recomputation.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC($"key: {key}, changedValue: {(changedValue ? "T" : "F")}");
            SetEnableStatus(changedValue);
        }

        /// <summary>
        /// Timer callback that ends a throttling window. A pending request triggers one more
        /// regeneration, and then both flags are cleared so the next UpdateAllElements call starts
        /// a new window.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC($"OnTimer");
            // Requests that arrived during the window are served here with a single regeneration.
            if(updateRequested)
            {
                lock (autoLock)
                {
                    UpdateAllElementsAsync();
                }
                updateRequested = false;
            }
            // Cleared whether or not a regeneration ran, so the next request is processed at once.
            timerInProgress = false;
            return false;
        }
        /// <summary>
        /// Fills the mode-to-group table. Dictionary.Add throws on a duplicate key, so each mode
        /// may appear only once. Ten professional modes are added only when the ProfessionalMonitor
        /// config is true, and the two retail modes only when the device is not a projector. The
        /// same guards are used in InitializePictureUiData.
        /// </summary>
        private void InitializePictureTypeData()
        {
            bool flag_professional;
            // Reads the ProfessionalMonitor flag that decides whether the professional modes are
            // added below.
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.ProfessionalMonitor, out flag_professional);

            pictureTypeData.Add(PictureModeCommon.PictureMode.Dynamic, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.DynamicHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MultiviewDynamic, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.Entertain, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.DynamicPcHdr, PictureType.NormalType);

            pictureTypeData.Add(PictureModeCommon.PictureMode.Standard, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MultiviewStandard, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.StandardHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcStandard, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcStandardHdr, PictureType.NormalType);

            pictureTypeData.Add(PictureModeCommon.PictureMode.Eco, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MultiviewEco, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.EcoHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.EcoPc, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.EcoPcHdr, PictureType.NormalType);

            // Without the professional flag these modes are never queried from Avocd, so they
            // never show up in the cycle.
            if (flag_professional)
            {
                pictureTypeData.Add(PictureModeCommon.PictureMode.Srgb, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.SrgbHdr, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.Bt709, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.Bt709Hdr, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.Dcip3, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.Dcip3Hdr, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.Custom1, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.Custom1Hdr, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.Custom2, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.Custom2Hdr, PictureType.NormalType);
            }

            pictureTypeData.Add(PictureModeCommon.PictureMode.Movie, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MultiviewMovie, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MovieHdr, PictureType.NormalType);

            pictureTypeData.Add(PictureModeCommon.PictureMode.CalNight, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalDay, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalNightHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalDayHdr, PictureType.NormalType);

            pictureTypeData.Add(PictureModeCommon.PictureMode.AdativePicture, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.AdativePictureHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.ComfortPicture, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.ComfortPictureHdr, PictureType.NormalType);

            // On projectors the retail modes are left out of both tables.
            if (!FSSystemProperty.IsProjector)
            {
                pictureTypeData.Add(PictureModeCommon.PictureMode.RetailBright, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.RetailDark, PictureType.NormalType);
            }

            pictureTypeData.Add(PictureModeCommon.PictureMode.FilmMaker, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.FilmMakerHdr, PictureType.NormalType);

            // Everything from here is in the Dim group. When one of these modes is active, the
            // list holds only that mode and toggling cannot leave it.
            pictureTypeData.Add(PictureModeCommon.PictureMode.Game, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdrBasic, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdrAdv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdr10p, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdr10pAdv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGame, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdrAdv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdr10p, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdr10pAdv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdrBasic, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameOrg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameCustom1, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameCustom2, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameOrg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameCustom1, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameCustom2, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameBoost, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameBoostHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameFreeSyncPro, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePCFreeSyncPro, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdrAmd, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcHdrAmd, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameRpg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameRts, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameFps, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameSports, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcRpg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcRts, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcFps, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcSports, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameEco, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcEco, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameEcoHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcEcoHdr, PictureType.Dim);

            pictureTypeData.Add(PictureModeCommon.PictureMode.SeeColors, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.EyeSaverLowAv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.EyeSaverHighAv, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.EyeSaverLowPc, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.EyeSaverHighPc, PictureType.Dim);

            pictureTypeData.Add(PictureModeCommon.PictureMode.TVAccessPrj, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.TVAccessMonitor, PictureType.Dim);
        }
        /// <summary>
        /// Fills the mode-to-UI-type table read by ElementByPictureMode, OnSelected and
        /// OnVconfCallBack. Its optional modes use the same professional and projector guards as
        /// the group table, so every mode that can be listed finds a UI type. A duplicate key would
        /// make Add throw during construction.
        /// </summary>
        private void InitializePictureUiData()
        {   
            bool flag_professional;
            HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.ProfessionalMonitor, out flag_professional);

            pictureUiData.Add(PictureModeCommon.PictureMode.Dynamic, ResourcePictureMode.UIType.Dynamic_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.DynamicHdr, ResourcePictureMode.UIType.Dynamic_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewDynamic, ResourcePictureMode.UIType.Dynamic_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.Entertain, ResourcePictureMode.UIType.Entertainment_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.DynamicPcHdr, ResourcePictureMode.UIType.Entertainment_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.Standard, ResourcePictureMode.UIType.Standard_UHD_KR_Picture);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewStandard, ResourcePictureMode.UIType.Standard_UHD_KR_Picture);
            pictureUiData.Add(PictureModeCommon.PictureMode.StandardHdr, ResourcePictureMode.UIType.Standard_UHD_KR_Picture);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcStandard, ResourcePictureMode.UIType.Standard_UHD_KR_PC);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcStandardHdr, ResourcePictureMode.UIType.Standard_UHD_KR_PC);
            pictureUiData.Add(PictureModeCommon.PictureMode.Movie, ResourcePictureMode.UIType.Movie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewMovie, ResourcePictureMode.UIType.Movie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.MovieHdr, ResourcePictureMode.UIType.Movie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalNight, ResourcePictureMode.UIType.Night_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalDay, ResourcePictureMode.UIType.Day_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalNightHdr, ResourcePictureMode.UIType.NightHDR_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalDayHdr, ResourcePictureMode.UIType.DayHDR_UHD);
            // Same projector guard as the group table, so the retail modes are either in both
            // tables or in neither.
            if (!FSSystemProperty.IsProjector)
            {
                pictureUiData.Add(PictureModeCommon.PictureMode.RetailBright, ResourcePictureMode.UIType.RetailBright_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.RetailDark, ResourcePictureMode.UIType.RetailDark_UHD);
            }
            pictureUiData.Add(PictureModeCommon.PictureMode.Game, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGame, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameBoost, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameRpg, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameRts, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameFps, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameSports, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcRpg, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcRts, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcFps, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcSports, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr, ResourcePictureMode.UIType.Dimmovie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdrBasic, ResourcePictureMode.UIType.Dimmovie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdrAdv, ResourcePictureMode.UIType.Dimmovie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr10p, ResourcePictureMode.UIType.DimGame_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr10pAdv, ResourcePictureMode.UIType.DimGame_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr, ResourcePictureMode.UIType.Dimmovie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdrAdv, ResourcePictureMode.UIType.Dimmovie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr10p, ResourcePictureMode.UIType.DimGame_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr10pAdv, ResourcePictureMode.UIType.DimGame_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdrBasic, ResourcePictureMode.UIType.DimGame_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameOrg, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameCustom1, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameCustom2, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameOrg, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameCustom1, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameCustom2, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameBoostHdr, ResourcePictureMode.UIType.Dimmovie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameFreeSyncPro, ResourcePictureMode.UIType.DimFreeSync_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePCFreeSyncPro, ResourcePictureMode.UIType.DimFreeSync_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdrAmd, ResourcePictureMode.UIType.Dimmovie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcHdrAmd, ResourcePictureMode.UIType.Dimmovie_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.SeeColors, ResourcePictureMode.UIType.Seecolours_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.AdativePicture, ResourcePictureMode.UIType.Privacy_Smart);
            pictureUiData.Add(PictureModeCommon.PictureMode.AdativePictureHdr, ResourcePictureMode.UIType.Privacy_SmartHDR);
            pictureUiData.Add(PictureModeCommon.PictureMode.ComfortPicture, ResourcePictureMode.UIType.Privacy_Comfort);
            pictureUiData.Add(PictureModeCommon.PictureMode.ComfortPictureHdr, ResourcePictureMode.UIType.Privacy_ComfortHDR);
            pictureUiData.Add(PictureModeCommon.PictureMode.Eco, ResourcePictureMode.UIType.Eco_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewEco, ResourcePictureMode.UIType.Eco_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.EcoHdr, ResourcePictureMode.UIType.Eco_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.EcoPc, ResourcePictureMode.UIType.Eco_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.EcoPcHdr, ResourcePictureMode.UIType.Eco_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameEco, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcEco, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameEcoHdr, ResourcePictureMode.UIType.Dimstandard_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcEcoHdr, ResourcePictureMode.UIType.Dimstandard_UHD);

            // Same ProfessionalMonitor guard as the group table, so the professional modes have UI
            // types whenever they can be listed.
            if (flag_professional)
            {
                pictureUiData.Add(PictureModeCommon.PictureMode.Srgb, ResourcePictureMode.UIType.Srgb_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.SrgbHdr, ResourcePictureMode.UIType.Srgb_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.Bt709, ResourcePictureMode.UIType.Bt709_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.Bt709Hdr, ResourcePictureMode.UIType.Bt709_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.Dcip3, ResourcePictureMode.UIType.Dcip3_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.Dcip3Hdr, ResourcePictureMode.UIType.Dcip3_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.Custom1, ResourcePictureMode.UIType.Custom1_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.Custom1Hdr, ResourcePictureMode.UIType.Custom1_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.Custom2, ResourcePictureMode.UIType.Custom2_UHD);
                pictureUiData.Add(PictureModeCommon.PictureMode.Custom2Hdr, ResourcePictureMode.UIType.Custom2_UHD);
            }

            pictureUiData.Add(PictureModeCommon.PictureMode.FilmMaker, ResourcePictureMode.UIType.Filmmaker_UHD);
            pictureUiData.Add(PictureModeCommon.PictureMode.FilmMakerHdr, ResourcePictureMode.UIType.Filmmaker_UHD);
            // These Dim-group modes map to their own UI types rather than the three types
            // OnVconfCallBack checks, so the game-detection key does not trigger a redraw for
            // them.
            pictureUiData.Add(PictureModeCommon.PictureMode.EyeSaverLowAv, ResourcePictureMode.UIType.EyeSaverLowAv);
            pictureUiData.Add(PictureModeCommon.PictureMode.EyeSaverHighAv, ResourcePictureMode.UIType.EyeSaverHighAv);
            pictureUiData.Add(PictureModeCommon.PictureMode.EyeSaverLowPc, ResourcePictureMode.UIType.EyeSaverLowPc);
            pictureUiData.Add(PictureModeCommon.PictureMode.EyeSaverHighPc, ResourcePictureMode.UIType.EyeSaverHighPc);

            pictureUiData.Add(PictureModeCommon.PictureMode.TVAccessPrj, ResourcePictureMode.UIType.TVAccess);
            pictureUiData.Add(PictureModeCommon.PictureMode.TVAccessMonitor, ResourcePictureMode.UIType.TVAccess);
        }
    }
}
