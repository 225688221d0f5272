/*
 * Builds and drives the Picture Mode entry of the quick settings menu: it asks the picture service
 * which modes the current input supports, turns them into a list of elements, and moves to the
 * next mode each time the entry is selected. GenerateData fills pictureModeData under autoLock,
 * and GenerateElements copies it into Elements and CurrentElement. Both run in the constructor
 * when no cache is used, and again, throttled by a timer, whenever vconf, Avocd, standby,
 * factory-reset or enable notifications arrive. A selection runs OnSelected, TogglePictureMode and
 * EnergyRegulationCheck, then UpdatePictureMode, which writes the mode through Avocd and refreshes
 * the item. The two lookup tables filled first in the constructor decide which modes are
 * candidates, which ones reduce the list to a single entry, and which UI type each element shows.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.Service.CoBA.Core.ResourceHandle;
using Ui = ResourcePictureMode;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Setting의 Picture Mode 하위 기능들이 구현된 Component.
    /// </summary>
    public class CompSettingPictureMode : CompSettingAcceleratorBase, IConfigIntListener, ITimer, IEnableListener, ITvsSignalListener
    {
        /// <summary>
        /// Modes offered in the menu, keyed by their position. Keys are always 0..Count-1 with no
        /// gaps, because UpdateDimData uses only key 0 and UpdateNormalData counts up from 0, so
        /// GenerateElements and PictureModeSet can index it directly. It is read and rebuilt under
        /// autoLock because GenerateData runs on a worker task.
        /// </summary>
        private Dictionary<int, PictureModeData> pictureModeData = new Dictionary<int, PictureModeData>();
        private Dictionary<int, PictureModeData> tempModeData = new Dictionary<int, PictureModeData>();
        /// <summary>
        /// Position in pictureModeData of the mode shown as current, and during a toggle the
        /// position about to be applied. GenerateData resets it to 0. GenerateElements moves it to
        /// the live mode when that mode is in the list.
        /// </summary>
        private int currentIndex = 0;

        public static readonly string CLASS_ID = "s/setting.layer.picturemode";
        /// <summary>
        /// Period passed to GetTimer in Run; further refresh requests that arrive within this
        /// window are merged into one extra refresh in OnTimer.
        /// </summary>
        private const uint TIMER_UPDATE_DELAY = 800;

        private Tizen.TV.Service.CoBA.BPI.Library.CSTimer updateTimer = null;
        /// <summary>
        /// True from the moment a refresh starts until OnTimer fires; while it is set,
        /// UpdateAllElements only records a request and restarts the timer.
        /// </summary>
        private bool timerInProgress = false;
        /// <summary>
        /// Set when a refresh was asked for while the timer was running, so OnTimer knows whether
        /// to run one more rebuild.
        /// </summary>
        private bool updateRequested = false;

        /// <summary>
        /// Classifies each known mode as a normal candidate, checked against the picture service,
        /// or as Dim. A Dim mode that is active replaces the whole list with itself alone.
        /// </summary>
        private Dictionary<PictureModeCommon.PictureMode, PictureType> pictureTypeData = new Dictionary<PictureModeCommon.PictureMode, PictureType>();
        /// <summary>
        /// UI type of the element built for each mode. A mode missing here is rejected in
        /// OnSelected, ignored in OnVconfCallBack, and turned into a Dynamic element by
        /// ElementByPictureMode.
        /// </summary>
        private Dictionary<PictureModeCommon.PictureMode, Ui.UIType> pictureUiData = new Dictionary<PictureModeCommon.PictureMode, Ui.UIType>();

        /// <summary>
        /// How GenerateData treats a mode: NormalType modes form a list of modes to choose from,
        /// Dim modes stand alone whenever they are active.
        /// </summary>
        private enum PictureType
        {
            NormalType = 0,
            Dim
        }

        /// <summary>
        /// One menu entry: the mode it applies, paired with the element that displays it.
        /// </summary>
        private struct PictureModeData
        {
            public PictureModeCommon.PictureMode pictureMode;
            public Element element;
        }

        /// <summary>
        /// The two lookup tables must be filled before GenerateData, which filters on
        /// pictureTypeData and builds elements from pictureUiData. With empty tables every element
        /// would fall back to Dynamic. In cached mode the lists stay empty until the first
        /// UpdateAllElements.
        /// </summary>
        public CompSettingPictureMode(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            InitializePictureTypeData();
            InitializePictureUiData();

            if (useCache == false)
            {
                GenerateData();
                GenerateElements();
            }
        }

        ~CompSettingPictureMode()
        {

        }

        /// <summary>
        /// Creates the throttling timer before anything can call UpdateAllElements. If creation
        /// throws, the error is logged and updateTimer stays null. Notification handlers are
        /// registered here only in the uncached path; in cached mode UpdateByOnShow registers them
        /// instead.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            try
            {
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't create timer %s", e.Message);
            }

            if (useCache == false)
            {
                RegisterUpdateHandler();
            }

            UpdateElements();
        }
        /// <summary>
        /// Undoes the uncached registration made in Run. In cached mode the registration done by
        /// UpdateByOnShow is not removed here.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            if (useCache == false)
            {
                UnregisterUpdateHandler();
            }
        }

        /// <summary>
        /// In cached mode this is where change notifications first get hooked up. force is false,
        /// so UpdateEnable is not called at registration time. The rebuild itself comes from
        /// UpdateAllElements, which still honours the standby and quick-settings checks.
        /// </summary>
        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");

            if (useCache)
            {
                RegisterUpdateHandler(false);
            }
            UpdateAllElements();
            base.UpdateByOnShow();
        }

        public override string VoiceSelectCommandSid()
        {
            // Voice command string id that selects this menu entry.
            return "UID_P_MODE";
        }
        public override bool WantToMaintainLastFocus()
        {
            // Keeps the last focus only when the menu return type check passes for this picture
            // setup key.
            return CheckMenuReturnType("eden-picture-setup");
        }

        /// <summary>
        /// Factory used by the component framework to create an instance for a parent and instance
        /// id.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingPictureMode(parent, instanceId);
        }
        /// <summary>
        /// Runs when the user selects the entry. NewHome is looked up as Standard, matching how
        /// GenerateElements shows it. An unknown mode, or a UI type for which ShowDisableInfomation
        /// reports and shows a disabled notice, ends the selection. In cached mode nothing changes.
        /// Otherwise TogglePictureMode moves to the next mode. Any exception is logged rather than
        /// passed to the caller.
        /// </summary>
        public override void OnSelected(Element element)
        {
            try
            {
                base.OnSelected(element);

                var pictureMode = PictureModeCommon.CurrentPictureMode();
                if (pictureMode == PictureModeCommon.PictureMode.NewHome)
                {
                    pictureMode = PictureModeCommon.PictureMode.Standard;
                }

                if (pictureUiData.ContainsKey(pictureMode) == false)
                {
                    // 잘못된 모드
                    return;
                }

                if (PictureModeCommon.ShowDisableInfomation(pictureUiData[pictureMode]))
                {
                    return;
                }


                if (useCache == true)
                {
                    // fastboot 단계에서는 실제적인 picture mode 변경 동작 수행하지 않음.
                    return;
                }

                TogglePictureMode();
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Applies pictureModeData[currentIndex] through PictureModeSet, then points CurrentElement
        /// at the same position and redraws. This relies on Elements having the same order and
        /// length as pictureModeData, which PictureModeSet rebuilds when the lengths differ. The
        /// selection is then reported to KPIManager.
        /// </summary>
        private void UpdatePictureMode()
        {
            PictureModeSet();

            CurrentElement = Elements[currentIndex];
            UpdateItem();

            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Returns the live mode's enum name with a PM_ prefix, for example PM_Standard.
            return "PM_" + PictureModeCommon.CurrentPictureMode().ToString();
        }

        #region [Update NotifyKeyChanged] 각종 Picture mode 변경시, 메인 화면 업데이트 하기 위해 노티 받음
        /// <summary>
        /// Subscribes to every source that can change which modes are available or active: the
        /// game-detection vconf key, four Avocd events, the standby config key, the factory-reset
        /// signal and the menu enable checker. With force true the enable state is also refreshed
        /// at once.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            FSLogger.DebugC("Step 1");
            Vconf.NotifyKeyChanged("memory/detection/game", OnVconfCallBack, IntPtr.Zero);
            FSLogger.DebugC("Step 2");
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Avocd.AiTechIlluminationStatus += OnAvocIlluminationChanged;
            Avocd.HdrModeChanged += OnAvocHdrModeChanged;
            Avocd.FmmSignalStatus += OnAvocFmmChanged;
            FSLogger.DebugC("Step 3");

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.STANDBY_MODE, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(Broadcast.TVService.Types.SignalType.FACTORY_SET, this);

            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, this);

            if (force)
            {
                UpdateEnable();
            }
        }

        /// <summary>
        /// Detaches the vconf key, the Avocd events, the standby key and the factory-reset signal
        /// registered in RegisterUpdateHandler.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            Vconf.IgnoreKeyChanged("memory/detection/game", OnVconfCallBack);
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Avocd.AiTechIlluminationStatus -= OnAvocIlluminationChanged;
            Avocd.HdrModeChanged -= OnAvocHdrModeChanged;
            Avocd.FmmSignalStatus -= OnAvocFmmChanged;

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.STANDBY_MODE, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(Broadcast.TVService.Types.SignalType.FACTORY_SET, this);

            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, this);
        }

        // Vconf call back
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            // The native node is read only for its key name, which is logged. The refresh decision
            // depends only on the live picture mode.
            try
            {
                //Convert IntPtr object data to structure
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string nodeName = Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.InfoC("keyNode name: %s", nodeName);

                // Only game UI types (UiGame, UiGameHdr, UiGameFreeSyncPro) react to the detection
                // key. For any other mode the callback does nothing beyond logging.
                var pictureMode = PictureModeCommon.CurrentPictureMode();
                FSLogger.InfoC("Current Picture Mode: %s", FSLogger.GetEnumName(pictureMode));
                if (pictureUiData.ContainsKey(pictureMode) == false)
                {
                    FSLogger.DebugC("pictureUiData do not contain: %s", FSLogger.GetEnumName(pictureMode));
                    return;
                }
                FSLogger.InfoC("Current Picture UI type: %s", FSLogger.GetEnumName(pictureUiData[pictureMode]));
                if (pictureUiData[pictureMode] == Ui.UIType.UiGame ||
                    pictureUiData[pictureMode] == Ui.UIType.UiGameHdr ||
                    pictureUiData[pictureMode] == Ui.UIType.UiGameFreeSyncPro)
                {
                    // This path redraws directly and does not go through the timer-throttled
                    // UpdateAllElements, so pictureModeData is not rebuilt here.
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
        /// Config listener. Only STANDBY_MODE is handled; it triggers a refresh, which
        /// UpdateAllElements skips while in standby.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("OnCommonConfigChanged key : %s /changedValue: %d", FSLogger.GetEnumName(key), changedValue);

            switch (key)
            {
                case FSConfigAdapter.IntKey.STANDBY_MODE:
                    UpdateAllElements();
                    break;
            }
        }

        /// <summary>
        /// A factory reset can change the available modes, so the list is rebuilt; any other signal
        /// is only logged.
        /// </summary>
        public void OnTvsSignalReceived(Broadcast.TVService.Types.SignalType signal)
        {
            FSLogger.DebugC("OnTvsSignalReceived signal: %s", FSLogger.GetEnumName(signal));
            if (signal == Broadcast.TVService.Types.SignalType.FACTORY_SET)
            {
                UpdateAllElements();
            }
        }

        /// <summary>
        /// All four Avocd handlers ignore their arguments and request a full rebuild. Their logs
        /// print -1 when the event args are null.
        /// </summary>
        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("OnAvocPictureModeChanged ");
            UpdateAllElements();
        }

        private void OnAvocIlluminationChanged(object sender, AvocAiTechIlluminationStatusEventArgs e)
        {
            FSLogger.DebugC("OnAvoicIlluminationChanged: %d", e?.Option ?? -1);
            UpdateAllElements();
        }

        private void OnAvocHdrModeChanged(object sender, AvocHdrModeChangedEventArgs e)
        {
            FSLogger.DebugC("OnAvocHdrModeChanged: %d", e?.Option ?? -1);
            UpdateAllElements();
        }

        private void OnAvocFmmChanged(object sender, AvocFmmSignalStatusEventArgs e)
        {
            FSLogger.DebugC("OnAvocFmmChanged: %d", e?.Option ?? -1);
            UpdateAllElements();
        }

        #endregion


        /// <summary>
        /// Rebuilds the list at most once per timer period. Example: three events arrive within one
        /// period. The first starts the timer and a rebuild. The second and third set
        /// updateRequested and restart the timer. When it finally fires, OnTimer runs exactly one
        /// more rebuild. Nothing happens in standby or when the quick settings screen is hidden, so
        /// a change made then is only picked up by a later event or by UpdateByOnShow.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.DebugC("UpdateAllElements");
            if (IsStandByMode())
            {
                // Stand-by 상태에서는 update 할 필요 없음.
                FSLogger.DebugC("Skip update stand by powerstate");
                return;
            }

            if (CompSettingCommon.QuickSettingShowState() == false)
            {
                // QS 화면이 나와있을때만 업데이트
                return;
            }

            FSLogger.DebugC("timerInProgress:%s", (timerInProgress) ? "T" : "F");
            // Stop then Start restarts the period, so the extra rebuild waits for a quiet interval
            // instead of firing at a fixed time after the first call.
            if (timerInProgress)
            {
                updateRequested = true;
                updateTimer.Stop(true);
                updateTimer.Start();
                return;
            }

            // The timer is started before the rebuild and the flag is set, so any event that
            // arrives while the rebuild runs is recorded rather than starting a second overlapping
            // rebuild.
            updateTimer.Start();
            timerInProgress = true;
            lock (autoLock)
            {
                UpdateAllElementsAsync();
            }
        }

        /// <summary>
        /// Queries the picture service on a thread-pool task, because GenerateData may block on
        /// Avocd calls. Elements and the enable state are rebuilt only after that task finishes.
        /// Clearing useCache here means that after the first full rebuild, OnSelected really
        /// changes the mode.
        /// </summary>
        private async void UpdateAllElementsAsync()
        {
            FSLogger.DebugC("UpdateAllElementsAsync");

            await Task.Run(() => { GenerateData(); });

            GenerateElements();
            UpdateEnable();

            useCache = false;
        }

        /// <summary>
        /// Refreshes the HDR type first, since the candidate modes depend on it. Then it refills
        /// pictureModeData under autoLock. If the live mode is a Dim mode, it is the only entry;
        /// otherwise the supported normal modes are listed.
        /// </summary>
        private void GenerateData()
        {
            FSLogger.DebugC("");

            PictureModeCommon.UpdateHdrType();

            lock (autoLock)
            {
                currentIndex = 0;
                pictureModeData.Clear();

                if (UpdateDimData(pictureModeData) == false)
                {
                    UpdateNormalData(pictureModeData);
                }
            }
        }

        /// <summary>
        /// Works on a copy taken under autoLock, so the list can be read without holding the lock
        /// while building elements. An empty list leaves Elements and CurrentElement unchanged.
        /// </summary>
        private void GenerateElements()
        {
            FSLogger.DebugC("");

            Dictionary<int, PictureModeData> tempData = new Dictionary<int, PictureModeData>();

            lock (autoLock)
            {
                if (pictureModeData.Count == 0)
                {
                    FSLogger.ErrorC("PictureModeData is empty");
                    return;
                }

                FSLogger.DebugC("GenerateElements pictureModeData count: %d", pictureModeData.Count);
                tempData = new Dictionary<int, PictureModeData>(pictureModeData);
            }

            var current = PictureModeCommon.CurrentPictureMode();

            // Don't display NewHome in Default
            if (current == PictureModeCommon.PictureMode.NewHome)
            {
                // NewHome is shown as a single Standard entry, which also means a toggle started
                // from it has only one mode to cycle through.
                current = PictureModeCommon.PictureMode.Standard;
                tempData.Clear();
                var pictureMode = new PictureModeData { pictureMode = PictureModeCommon.PictureMode.Standard, element = ElementByPictureMode(PictureModeCommon.PictureMode.Standard) };
                tempData.Add(0, pictureMode);
            }

            // Keys are read as 0..Count-1, which holds for both fill methods. If the live mode is
            // not in the list, currentIndex keeps the 0 set by GenerateData, so the first entry is
            // shown as current.
            Elements = new Element[tempData.Count];
            for (int i = 0; i < tempData.Count; i++)
            {
                Elements[i] = tempData[i].element;
                if (current == tempData[i].pictureMode)
                {
                    currentIndex = i;
                }
            }
            FSLogger.DebugC("currentIndex: %d", currentIndex);
            CurrentElement = Elements[currentIndex];
        }

        /// <summary>
        /// Returns true and adds the live mode alone at key 0 only when that mode is classed Dim.
        /// For example, an active GameHdr gives a one-entry list, so toggling stays on GameHdr. For
        /// every other mode it returns false and adds nothing.
        /// </summary>
        private bool UpdateDimData(Dictionary<int, PictureModeData> modeData)
        {
            PictureModeCommon.PictureMode current = PictureModeCommon.CurrentPictureMode();
            var pictureModeList = pictureTypeData.Where(p => p.Value == PictureType.Dim).Select(p => p.Key);
            foreach (var mode in pictureModeList)
            {
                if (mode == current)
                {
                    var pictureMode = new PictureModeData { pictureMode = mode, element = ElementByPictureMode(mode) };
                    modeData.Add(0, pictureMode);
                    FSLogger.DebugC("Dim Picture mode: %s", FSLogger.GetEnumName(mode));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects every NormalType mode and passes the set by ref to AvocCheckPictureModeByGroup,
        /// which marks each supported mode with 1. Marked modes are added with consecutive keys in
        /// the order the dictionary is enumerated. If the call fails or marks nothing, Standard
        /// alone is used so the menu is never empty. The same set of shown modes, each mapped to 1,
        /// is then passed to UpdateCallibrate.
        /// </summary>
        private void UpdateNormalData(Dictionary<int, PictureModeData> modeData)
        {
            int addIndex = 0;
            // 현재 Custom 메뉴에 표시할, Picture Mode list
            var normalModeDic = new Dictionary<int, int>();
            foreach(var g in pictureTypeData)
            {
                if (g.Value == PictureType.NormalType)
                {
                    // -1 is the value written before the service call; only entries the service
                    // sets to exactly 1 are kept.
                    normalModeDic.Add((int)g.Key, -1);
                }
            }

            var apiCheckResult = AvocErrore.AvocDefaultErr;
            // The blocking service call is wrapped in CheckDeadlock.
            using (new CheckDeadlock())
            {
                apiCheckResult = Avocd.AvocCheckPictureModeByGroup(ref normalModeDic);
            }

            var newPictureModeData = new Dictionary<int, int>();

            if (apiCheckResult == AvocErrore.AvocOk)
            {
                foreach (var m in normalModeDic)
                {
                    if (m.Value == 1)
                    {
                        FSLogger.InfoC("AvocPictureModee: %s", FSLogger.GetEnumName((AvocPictureModee)m.Key));

                        var pictureMode = new PictureModeData { pictureMode = (PictureModeCommon.PictureMode)m.Key, element = ElementByPictureMode((PictureModeCommon.PictureMode)m.Key) };
                        modeData.Add(addIndex++, pictureMode);

                        // 태스크별 보정값(callibrate) 생성할때 사용.
                        newPictureModeData.Add(m.Key, 1);
                    }
                }
            }

            if (modeData.Count == 0)
            {
                FSLogger.ErrorC("AVOC not ready case, add default data: %s", FSLogger.GetEnumName(apiCheckResult));
                var pictureMode = new PictureModeData { pictureMode = PictureModeCommon.PictureMode.Standard, element = ElementByPictureMode(PictureModeCommon.PictureMode.Standard) };
                modeData.Add(addIndex++, pictureMode);

                // 태스크별 보정값(callibrate) 생성할때 사용.
                newPictureModeData.Add((int)PictureModeCommon.PictureMode.Standard, 1);
            }

            // Default 메뉴 설정
            PictureModeCommon.UpdateCallibrate(newPictureModeData);
        }

        /// <summary>
        /// Builds the element with the current settingEnable value. A mode with no UI mapping
        /// produces a Dynamic element and a Dynamic mode, so the entry still shows something, but
        /// it no longer matches the mode it was requested for.
        /// </summary>
        private Element ElementByPictureMode(PictureModeCommon.PictureMode pictureMode)
        {
            if (pictureUiData.ContainsKey(pictureMode))
            {
                return new PictureModeElement(this, pictureUiData[pictureMode], settingEnable, pictureMode);
            }
            else
            {
                // Add log for CFC
                FSLogger.DebugC("Wrong Picture Mode: %s", FSLogger.GetEnumName(pictureMode));
                return new PictureModeElement(this, Ui.UIType.UiDynamic, settingEnable, PictureModeCommon.PictureMode.Dynamic);
            }
        }

        // Menu : Picture mode click -> change picture mode
        private void TogglePictureMode()
        {
            // Finds where the live mode sits in the list and steps one position forward, wrapping
            // at the end. Example: four modes, live mode at 3, next = (3 + 1) % 4 = 0.
            // FirstOrDefault yields key 0 when the live mode is not listed. With an empty list the
            // modulo divides by zero, and the catch below logs it. If EnergyRegulationCheck blocks
            // the step, currentIndex is left on the live mode for the message box handlers.
            using (new CheckDeadlock())
            {
                try
                {
                    PictureModeCommon.PictureMode currentPictureMode = PictureModeCommon.CurrentPictureMode();
                    FSLogger.DebugC("Previous currentIndex: %d", currentIndex);
                    int maxCount = 0;
                    lock (autoLock)
                    {
                        currentIndex = pictureModeData.FirstOrDefault(obj => obj.Value.pictureMode == currentPictureMode).Key;
                        maxCount = pictureModeData.Count;
                    }
                    FSLogger.DebugC("Adjust currentIndex: %d", currentIndex);

                    int nextIndex = (currentIndex + 1) % maxCount;

                    if (EnergyRegulationCheck(nextIndex) == true)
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
        }

        /// <summary>
        /// With the regulation flag off, every mode passes. With it on, each mode family listed
        /// below shows a confirmation naming that mode and reports true, so the caller stops. Any
        /// mode not listed, such as Eco or PcStandard, is applied without asking.
        /// </summary>
        private bool EnergyRegulationCheck(int nextIndex)
        {
            PictureModeCommon.PictureMode nextPictureMode = PictureModeCommon.PictureMode.Dynamic;

            if (CompSettingCommon.FlagEnergyRegulation == false)
            {
                return false;
            }

            lock (autoLock)
            {
                nextPictureMode = pictureModeData[nextIndex].pictureMode;
            }

            FSLogger.InfoC("EnergyRegulationCheck: %d, picture Mode: %s", nextIndex, FSLogger.GetEnumName(nextPictureMode));

            switch (nextPictureMode)
            {
                case PictureModeCommon.PictureMode.Dynamic:
                case PictureModeCommon.PictureMode.MultiviewDynamic:
                case PictureModeCommon.PictureMode.DynamicHdr:
                    // Each family shares one display string; for example MultiviewDynamic and
                    // DynamicHdr are both named as Dynamic in the message.
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_DYNAMIC"));
                    return true;
                case PictureModeCommon.PictureMode.Standard:
                case PictureModeCommon.PictureMode.MultiviewStandard:
                case PictureModeCommon.PictureMode.StandardHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_STANDARD_KR_PICTURE_MALEID"));
                    return true;
                case PictureModeCommon.PictureMode.Entertain:
                case PictureModeCommon.PictureMode.DynamicPcHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_ENTERTAIN"));
                    return true;
                case PictureModeCommon.PictureMode.FilmMaker:
                case PictureModeCommon.PictureMode.FilmMakerHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_PICTURE_FLIMMAKER_MODE"));
                    return true;
                case PictureModeCommon.PictureMode.Movie:
                case PictureModeCommon.PictureMode.MultiviewMovie:
                case PictureModeCommon.PictureMode.MovieHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_MOVIE"));
                    return true;
                case PictureModeCommon.PictureMode.RetailBright:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_BRIGHT"));
                    return true;
                case PictureModeCommon.PictureMode.RetailDark:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_DARK"));
                    return true;
                case PictureModeCommon.PictureMode.CalDay:
                case PictureModeCommon.PictureMode.CalDayHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_CAL_DAY"));
                    return true;
                case PictureModeCommon.PictureMode.CalNight:
                case PictureModeCommon.PictureMode.CalNightHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_CAL_NIGHT"));
                    return true;
                case PictureModeCommon.PictureMode.AdativePicture:
                case PictureModeCommon.PictureMode.AdativePictureHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_PRIVACY_CBJUL_OPTIMIZED"));
                    return true;
                case PictureModeCommon.PictureMode.ComfortPicture:
                case PictureModeCommon.PictureMode.ComfortPictureHdr:
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_SETTINGS_PRIVACY_CBJUL_COMFORT"));
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the selected mode to the picture service with the NormalMode save type, working
        /// from a copy of the list taken under autoLock. An empty list returns before anything is
        /// written. The return code of AvocSetPictureMode is only logged, so the steps below run
        /// even if it fails.
        /// </summary>
        private void PictureModeSet()
        {
            Dictionary<int, PictureModeData> tempData = new Dictionary<int, PictureModeData>();
            lock (autoLock)
            {
                if (pictureModeData.Count == 0)
                {
                    FSLogger.ErrorC("PictureModeData is empty");
                    return;
                }
                tempData = new Dictionary<int, PictureModeData>(pictureModeData);
            }
            FSLogger.DebugC("Set currentIndex: %d, pictureMode: %s", currentIndex, FSLogger.GetEnumName(tempData[currentIndex].pictureMode));
            int nRet = Avocd.AvocSetPictureMode(tempData[currentIndex].pictureMode, AvocSaveTypee.NormalMode);
            FSLogger.DebugC("AvocSetPictureMode return: %d", nRet);

            // Set AI_Brightness Mode Value
            // Custom, Movie, Standard에 데이터를 넣어줌.
            // fastboot 모드가 종료되는 시점에서 D_BACK_LAST_DB_ENABLE_AI_BRIGHTNESS_CAL에 pm_last_database_save_timing 호출하여 값 저장
            int sValue = -1;
            // Only the Standard and Movie families write the brightness calibration key, with 1
            // and 7 respectively. Every other mode leaves sValue at -1, and the key keeps its
            // previous value.
            switch (tempData[currentIndex].pictureMode)
            {
                case PictureModeCommon.PictureMode.Standard:
                case PictureModeCommon.PictureMode.MultiviewStandard:
                case PictureModeCommon.PictureMode.StandardHdr:
                    sValue = 1;//칼리브레이션 on, standard
                    break;
                case PictureModeCommon.PictureMode.Movie:
                case PictureModeCommon.PictureMode.MultiviewMovie:
                case PictureModeCommon.PictureMode.MovieHdr:
                    sValue = 7;//칼리브레이션 on, cinema
                    break;
            }

            if (sValue != -1)
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.D_BACK_LAST_DB_ENABLE_AI_BRIGHTNESS_CAL, sValue);
            }

            // When Elements is missing or has a different length from the list, it is rebuilt from
            // the list, so the index used right after this in UpdatePictureMode points at an
            // existing element.
            if (Elements == null || Elements.Length != tempData.Count)
            {
                FSLogger.DebugC("Elements.Length:  %d, make Elements", Elements?.Length ?? -1);
                Elements = new Element[tempData.Count];
                for (int i = 0; i < tempData.Count; i++)
                {
                    Elements[i] = tempData[i].element;
                }
                UpdateElements();
            }

        }

        /// <summary>
        /// Builds an OK/Cancel notification whose text inserts the blocked mode's display name into
        /// the EnergyRegulation template. The box is created and shown inside a callback passed to
        /// FSEventManager.Send.
        /// </summary>
        private void ShowEnergyRegulationMessageBox(string option)
        {
            var listButtons = new List<Button>
                {
                    new Button(Ui.Text(Ui.TextType.Ok), OnOkButtonSelected),
                    new Button(Ui.Text(Ui.TextType.Cancel), OnCancelButtonSelected),
                };

            var title = Ui.Text(Ui.TextType.Notification);
            var contents = string.Format(Ui.Text(Ui.TextType.EnergyRegulation), option);

            FSEventManager.Send((FSEventManager.Object o) =>
            {
                var messageBox = new MessageBox(title, contents, listButtons);
                messageBox.Show();
            });
        }

        /// <summary>
        /// Skips the blocked mode. On entry currentIndex is the live mode, so the first step lands
        /// on the blocked mode and the check looks one further. Example: five modes, live at 0,
        /// mode 1 blocked. Cancel sets currentIndex to 1 and checks 2. If 2 is allowed, it is
        /// applied; if 2 is also blocked, another message box appears with currentIndex left at 1,
        /// and the next Cancel checks 3.
        /// </summary>
        private void OnCancelButtonSelected()
        {
            int maxCount = 0;

            lock (autoLock)
            {
                if (pictureModeData.Count == 0)
                {
                    return;
                }
                maxCount = pictureModeData.Count;
            }

            currentIndex = (currentIndex + 1) % maxCount;
            int nextIndex = (currentIndex + 1) % maxCount;

            if (EnergyRegulationCheck(nextIndex) == true)
            {
                return;
            }

            currentIndex = nextIndex;

            UpdatePictureMode();
        }

        /// <summary>
        /// Confirms the blocked mode: currentIndex steps from the live mode onto it, and it is
        /// applied without rechecking regulation. Example: live at 4 of 5, so (4 + 1) % 5 = 0 is
        /// applied.
        /// </summary>
        private void OnOkButtonSelected()
        {
            int maxCount = 0;
            lock (autoLock)
            {
                if (pictureModeData.Count == 0)
                {
                    return;
                }
                maxCount = pictureModeData.Count;
            }
            currentIndex = (currentIndex + 1) % maxCount;
            UpdatePictureMode();
        }

        /// <summary>
        /// Asks the enable checker to recompute the menu's state, then applies the cached flag it
        /// stores. The second call reads what the first one computed, so their order matters.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PICTURE_MODE_MENU_ID);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, out bool flag);

            SetEnableStatus(flag);
        }

        /// <summary>
        /// Enable listener callback; the new enable state is applied directly without asking the
        /// checker again.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s, changedValue: %s", key, (changedValue) ? "T" : "F");

            SetEnableStatus(changedValue);
            return;
        }

        /// <summary>
        /// Ends the throttling window. If any refresh was requested during it, exactly one rebuild
        /// runs now, and both flags are then cleared so the next UpdateAllElements starts a new
        /// window. Its return value is handed back to the timer.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");

            if (updateRequested)
            {
                lock (autoLock)
                {
                    UpdateAllElementsAsync();
                }
                updateRequested = false;
            }
            timerInProgress = false;

            return false;
        }

        // 각 configurator의 data type 초기화.
        private void InitializePictureTypeData()
        {
            // NormalType picture mode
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
            pictureTypeData.Add(PictureModeCommon.PictureMode.Movie, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MultiviewMovie, PictureType.NormalType);

            pictureTypeData.Add(PictureModeCommon.PictureMode.MovieHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalNight, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalDay, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalNightHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalDayHdr, PictureType.NormalType);

            // TCON changed mode (support by AvocSetPictureMode Only)
            pictureTypeData.Add(PictureModeCommon.PictureMode.AdativePicture, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.AdativePictureHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.ComfortPicture, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.ComfortPictureHdr, PictureType.NormalType);

            // On projectors the two retail modes are never candidates, and the same condition
            // keeps them out of pictureUiData below.
            if (FSSystemProperty.IsProjector == false)
            {
                pictureTypeData.Add(PictureModeCommon.PictureMode.RetailBright, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.RetailDark, PictureType.NormalType);
            }
            pictureTypeData.Add(PictureModeCommon.PictureMode.FilmMaker, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.FilmMakerHdr, PictureType.NormalType);

            // Dimmable Type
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
            // content 로 기능 변경됨
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameRpg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameRts, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameFps, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameSports, PictureType.Dim);

            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcRpg, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcRts, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcFps, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GamePcSports, PictureType.Dim);

            pictureTypeData.Add(PictureModeCommon.PictureMode.SeeColors, PictureType.Dim);

            pictureTypeData.Add(PictureModeCommon.PictureMode.TVAccessPrj, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.TVAccessMonitor, PictureType.Dim);

        }

        /// <summary>
        /// Maps each mode to the UI type of its element. The game UI types chosen here also decide
        /// whether OnVconfCallBack redraws the entry, and each key may appear only once because Add
        /// throws on duplicates.
        /// </summary>
        private void InitializePictureUiData()
        {
            pictureUiData.Add(PictureModeCommon.PictureMode.Dynamic, Ui.UIType.UiDynamic);
            pictureUiData.Add(PictureModeCommon.PictureMode.DynamicHdr, Ui.UIType.UiDynamic);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewDynamic, Ui.UIType.UiDynamic);
            pictureUiData.Add(PictureModeCommon.PictureMode.Entertain, Ui.UIType.UiEntertain);
            pictureUiData.Add(PictureModeCommon.PictureMode.DynamicPcHdr, Ui.UIType.UiEntertain);

            pictureUiData.Add(PictureModeCommon.PictureMode.Standard, Ui.UIType.UiStandard);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewStandard, Ui.UIType.UiStandard);
            pictureUiData.Add(PictureModeCommon.PictureMode.StandardHdr, Ui.UIType.UiStandard);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcStandard, Ui.UIType.UiPcStandard);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcStandardHdr, Ui.UIType.UiPcStandard);

            pictureUiData.Add(PictureModeCommon.PictureMode.Movie, Ui.UIType.UiQuavilorMovie);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewMovie, Ui.UIType.UiQuavilorMovie);
            pictureUiData.Add(PictureModeCommon.PictureMode.MovieHdr, Ui.UIType.UiQuavilorMovie);

            pictureUiData.Add(PictureModeCommon.PictureMode.CalNight, Ui.UIType.UiCalibrationNight);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalDay, Ui.UIType.UiCalDay);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalNightHdr, Ui.UIType.UiCalNightHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalDayHdr, Ui.UIType.UiCalDayHdr);

            if (FSSystemProperty.IsProjector == false)
            {
                pictureUiData.Add(PictureModeCommon.PictureMode.RetailBright, Ui.UIType.UiRetailBright);
                pictureUiData.Add(PictureModeCommon.PictureMode.RetailDark, Ui.UIType.UiRetailDark);
            }

            // Every game variant that is neither HDR, HDR10+ nor FreeSync Pro shares UiGame, so
            // all of them react to the game-detection vconf key.
            pictureUiData.Add(PictureModeCommon.PictureMode.Game, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGame, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameBoost, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameRpg, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameRts, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameFps, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameSports, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcRpg, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcRts, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcFps, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcSports, Ui.UIType.UiGame);

            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr, Ui.UIType.UiGameHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdrBasic, Ui.UIType.UiGameHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdrAdv, Ui.UIType.UiGameHdr);

            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr10p, Ui.UIType.UiGameHdr10p);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr10pAdv, Ui.UIType.UiGameHdr10p);

            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr, Ui.UIType.UiGameHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdrAdv, Ui.UIType.UiGameHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr10p, Ui.UIType.UiGameHdr10p);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr10pAdv, Ui.UIType.UiGameHdr10p);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdrBasic, Ui.UIType.UiGameHdr10p);

            pictureUiData.Add(PictureModeCommon.PictureMode.GameOrg, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameCustom1, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameCustom2, Ui.UIType.UiGame);

            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameOrg, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameCustom1, Ui.UIType.UiGame);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameCustom2, Ui.UIType.UiGame);

            pictureUiData.Add(PictureModeCommon.PictureMode.GameBoostHdr, Ui.UIType.UiGameHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameFreeSyncPro, Ui.UIType.UiGameFreeSyncPro);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePCFreeSyncPro, Ui.UIType.UiGameFreeSyncPro);

            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdrAmd, Ui.UIType.UiGameHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.GamePcHdrAmd, Ui.UIType.UiGameHdr);

            pictureUiData.Add(PictureModeCommon.PictureMode.SeeColors, Ui.UIType.UiSeeColor);

            pictureUiData.Add(PictureModeCommon.PictureMode.AdativePicture, Ui.UIType.TconType_Adaptive);
            pictureUiData.Add(PictureModeCommon.PictureMode.AdativePictureHdr, Ui.UIType.TconType_Adaptive_Hdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.ComfortPicture, Ui.UIType.TconType_Comfort);
            pictureUiData.Add(PictureModeCommon.PictureMode.ComfortPictureHdr, Ui.UIType.TconType_Comfort_Hdr);

            pictureUiData.Add(PictureModeCommon.PictureMode.Eco, Ui.UIType.UiEco);
            pictureUiData.Add(PictureModeCommon.PictureMode.MultiviewEco, Ui.UIType.UiEco);
            pictureUiData.Add(PictureModeCommon.PictureMode.EcoHdr, Ui.UIType.UiEco);

            // Both access modes use UiCustomReadOnly; as Dim types, each shows as the only entry
            // while active.
            pictureUiData.Add(PictureModeCommon.PictureMode.TVAccessPrj, Ui.UIType.UiCustomReadOnly);
            pictureUiData.Add(PictureModeCommon.PictureMode.TVAccessMonitor, Ui.UIType.UiCustomReadOnly);

            pictureUiData.Add(PictureModeCommon.PictureMode.FilmMaker, Ui.UIType.UiFilmMaker);
            pictureUiData.Add(PictureModeCommon.PictureMode.FilmMakerHdr, Ui.UIType.UiFilmMaker);
        }
    }
}
