using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Multimedia;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Avoc;
using Tizen.TV.Connectivity.Datamgr;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Connectivity.ExternalSpeaker;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// component class for Quick Settings > SoundMode
    /// </summary>
    public class CompSettingSoundMode : CompSettingAcceleratorBase, IConfigStrListener, IConfigIntListener, ITimer, IEnableListener, ITvsSignalListener
    {
        /// <summary> DIAG id string </summary>
        public static readonly string CLASS_ID = "s/setting.layer.soundmode";
        /// <summary> delayed time of update to display </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 800;

        /// <summary>
        /// sound modes of TV
        /// </summary>
        private enum SoundMode
        {
            /// <summary> Standard </summary>
            Standard = 1,
            /// <summary> music </summary>
            Music = 2,
            /// <summary> movie </summary>
            Movie = 3,
            /// <summary> clear voice </summary>
            ClearVoice = 4,
            /// <summary> optimize </summary>
            Optimize = 16,
            /// <summary> adative </summary>
            Adative = 18,
            /// <summary> Amplify </summary>
            Amplify = 5,
            /// <summary> game </summary>
            Game = 13,
            /// <summary> Soundbar Standard </summary>
            SoundbarStandard = 100,
            /// <summary> Soundbar Standard (DTS Virtualx) </summary>
            SoundbarDtsVirtualX = 110,
            /// <summary> Soundbar Music </summary>
            SoundbarMusic = 101,
            /// <summary> Soundbar Speech  </summary>
            SoundbarSpeech = 102,
            /// <summary> Soundbar Sport  </summary>
            SoundbarSport = 103,
            /// <summary> Soundbar Movie  </summary>
            SoundbarMovie = 104,
            /// <summary> Soundbar Night  </summary>
            SoundbarNight = 105,
            /// <summary> Soundbar Surround  </summary>
            SoundbarSurround = 106,
            /// <summary> Soundbar Smart  </summary>
            SoundbarSmart = 107,
            /// <summary> Soundbar Game  </summary>
            SoundbarGame = 108,
            /// <summary> Soundbar Adaptive </summary>
            SoundbarAdaptive = 109,
            /// <summary> Soundbar Bass Boost </summary>
            SoundbarBassBoost = 111,
            /// <summary> Soundbar Adaptive+ </summary>
            SoundbarAdaptivePlus = 112
        };

        private enum SoundType
        {
            /// <summary>
            /// None
            /// </summary>
            Normal,

            /// <summary>
            /// Soundbar
            /// </summary>
            Soundbar
        };

        /// <summary>
        /// Struct for sound mode data
        /// </summary>
        private struct SoundModeData
        {
            /// <summary> soundmode for avoc system </summary>
            public SoundMode soundMode;
            /// <summary> element for soudmode </summary>
            public Element element;
            /// <summary> Soundbar mode </summary>
            public bool flagSoundBarMode;
        }

        /// <summary> true, if registered soundmode changed handler</summary>
        private bool flagRegisterSoundModeChanged = false;
        /// <summary> dictionary for save current sound mode data </summary>
        Dictionary<int, SoundModeData> soundModeData = new Dictionary<int, SoundModeData>();
        /// <summary> dictionary for save copy of current sound mode data </summary>
        Dictionary<int, SoundModeData> copySoundModeData = new Dictionary<int, SoundModeData>();
        /// <summary> selected element number </summary>
        private int currentIndex = 0;
        /// <summary> smart hub apps check timer </summary>
        private CSTimer updateTimer = null;
        /// <summary> check if timer is started </summary>
        private bool timerInProgress = false;
        /// <summary> flag used if updating is requested while timer is still running </summary>
        private bool updateRequested = false;
        /// <summary> Speaker selection </summary>
        private SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.External;
        /// <summary> flag indicating if enabled </summary>
        private bool flagEnable = true;
        /// <summary>
        /// constructor of CompSettingSoundMode.
        /// </summary>
        /// <param name="parent"> must be Layer Class</param>
        /// <param name="instanceId">instance id</param>
        public CompSettingSoundMode(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (CheckTime check = new CheckTime("CompSettingSoundMode Constructor"))
            {
                FSLogger.InfoC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));

                InitializeSoundTypeData();
                InitializeSoundUiData();

                if (!useCache)
                {
                    GenerateData();
                    GenerateElements();                    
                }                                
            }
        }

        private Dictionary<SoundMode, SoundType> soundTypeData = new Dictionary<SoundMode, SoundType>();

        private Dictionary<SoundMode, ResourceSoundMode.UIType> soundUiData = new Dictionary<SoundMode, ResourceSoundMode.UIType>();

        /// <summary>
        /// This method is called by Install Layer.
        /// In this method, the receiver should update the data of component.(Data App)
        /// </summary>
        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");

            // When cached, handlers are registered without forcing the enable update, and the
            // speaker route is read here because Run skipped both.
            if (useCache)
            {
                RegisterUpdateHandler(false);
                Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            }

            UpdateAllElements();

            base.UpdateByOnShow();
        }

        /// <summary>
        /// Destructor, Unregister hander.
        /// </summary>
        ~CompSettingSoundMode()
        {
            FSLogger.DebugC("Destructor");
        }

        /// <summary>
        /// alloctation function
        /// </summary>
        /// <param name="parent">parent component</param>
        /// <param name="instanceId">component's ID</param>
        /// <returns>allocated component</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSoundMode(parent, instanceId);
        }

        /// <summary>
        /// This method is called by COmpActivateScreen
        /// You should initialize CompActivateScreen related works. (UI App)
        /// </summary>
        /// <param name="syncCount">unused</param>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            try
            {
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (System.Exception ex)
            {
                FSLogger.ErrorC("Can't create timer %s1", ex.Message);
            }

            if (!useCache)
            {
                RegisterUpdateHandler();
                Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            }

            lock (autoLock)
            {
                UpdateElements();
            }
        }

        /// <summary>
        /// You should deinitialize component in this method (UI App)
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            FSLogger.DebugC("OnExit");

            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        /// <summary>
        /// If it is true, the layer remains the focus on the last focused item even if this layer is refreshed.
        /// </summary>
        /// <returns> true, means the layer remains the focus on the last focused item</returns>
        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.DebugC($"CallerAppId: {callerAppId}");
            // For this caller, focus always stays on the last focused item. For other callers it
            // depends on the equalizer menu return check.
            if (callerAppId == "org.tizen.ug-load")
            {
                return true;
            }

            return CheckMenuReturnType("equalizer");
        }

        /// <summary>
        /// Returns the string id used for the voice select command.
        /// </summary>
        public override string VoiceSelectCommandSid()
        {
            return "SID_SOUND_MODE";
        }

        /// <summary>
        /// Called when this component gets focus.
        /// </summary>
        /// <param name="element">focused element</param>
        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            UpdateMenuEnable();
            // While focused, sound mode change events are detached so that a rebuild does not
            // replace the elements under the focus. OnUnfocused attaches them again, and the flag
            // keeps them from being added twice.
            if (flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged -= OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged -= OnExternalSoundModeChanged;                
                flagRegisterSoundModeChanged = false;
            }
        }

        /// <summary>
        /// Called when this component loses focus.
        /// </summary>
        /// <param name="element">unfocused element</param>
        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            if (!flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged += OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged += OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = true;
            }
        }

        /// <summary>
        /// Called when the component is selected.
        /// </summary>
        /// <param name="element">selected element</param>
        public override void OnSelected(Element element)
        {
            lock (autoLock)
            {
                base.OnSelected(element);

                SoundMode soundmode = CurrentSoundMode();
                bool checkGame = soundmode == SoundMode.Game;
                // Selection is blocked when the menu is disabled. The Game flag is passed on so
                // that the information shown can depend on Game being active.
                if (SoundModeCommon.ShowDisableInfomation(flagEnable, checkGame))
                {
                    return;
                }

                // With cached data the list may not match the system yet, so the mode is not
                // changed.
                if (useCache)
                {
                    return;
                }

                ToggleSoundMode();
            }
        }

        /// <summary>
        /// update menu enable asyncronously
        /// </summary>
        private void UpdateMenuEnable()
        {
            FSParallelThread.Task(obj =>
            {
                bool changed = false;

                if (CurrentElement?.Menu != null)
                {
                    foreach (var menu in CurrentElement.Menu)
                    {
                        if (menu is SoundModeMenuItem item)
                        {
                            changed |= item.UpdateEnable();
                        }
                    }
                }

                if (changed)
                {
                    FSLogger.DebugC($"Changd UpdateItem");
                    // The redraw is sent back through the event manager instead of running on the
                    // worker thread.
                    FSEventManager.Send(_ =>
                    {
                        UpdateItem();
                    });
                }
                return null;
            });
        }

        /// <summary>
        /// returns accelerator key information string
        /// </summary>
        /// <returns>information string for PresetKey</returns>
        public override string AcceleratorInfo()
        {
            // Gives keys such as "SM_Standard" or "SM_SoundbarMusic", built from the enum name of
            // the current mode.
            return "SM_" + CurrentSoundMode().ToString();
        }

        /// <summary>
        /// Register message handler etc
        /// </summary>
        /// <param name="force">update enable if true</param>
        private void RegisterUpdateHandler(bool force = true)
        {
            FSLogger.DebugC("RegisterUpdateHandler");

            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.OUTPUT_CHANGED, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SOURCE_CEC_DEVICE_UPDATED, this);

            Audio.speakerChanged += OnSpeakerChanged;
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Avocd.AiAudioSceneBased += OnAvocAudioSceneChanged;

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
                FSConfigAdapter.IntKey.AUDIO_SOUND_MODE_TYPE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
                FSConfigAdapter.IntKey.AI_SOUND_MODE_STATUS, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(
                FSConfigAdapter.StrKey.AI_SOUND_CHALLENGER_MODEL_RESULT, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(
                FSConfigAdapter.StrKey.AI_SOUND_CHAMPION_MODEL_RESULT, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
                FSConfigAdapter.IntKey.AI_SOUND_NORMALIZATION, this);

            CompSettingEnableChecker.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SOUND_MODE_MENU_ID, this);
            CompSettingEnableChecker.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, this);

            Vconf.NotifyKeyChanged("db/aisound-app/ava_onoff_flag", OnVconfCallBack, IntPtr.Zero);
            // The flag guards against adding the same handlers a second time when focus changes
            // have already attached them.
            if (!flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged += OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged += OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = true;
            }
            if (force)
            {
                UpdateEnable();
            }
        }

        /// <summary>
        /// Register message handler etc
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            FSLogger.DebugC("UnregisterUpdateHandler");

            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.OUTPUT_CHANGED, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SOURCE_CEC_DEVICE_UPDATED, this);

            Audio.speakerChanged -= OnSpeakerChanged;
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Avocd.AiAudioSceneBased -= OnAvocAudioSceneChanged;

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
                FSConfigAdapter.IntKey.AUDIO_SOUND_MODE_TYPE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
                FSConfigAdapter.IntKey.AI_SOUND_MODE_STATUS, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
                FSConfigAdapter.IntKey.AI_SOUND_NORMALIZATION, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(
                FSConfigAdapter.StrKey.AI_SOUND_CHALLENGER_MODEL_RESULT, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(
                FSConfigAdapter.StrKey.AI_SOUND_CHAMPION_MODEL_RESULT, this);

            CompSettingEnableChecker.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SOUND_MODE_MENU_ID, this);
            CompSettingEnableChecker.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, this);

            Vconf.IgnoreKeyChanged("db/aisound-app/ava_onoff_flag", OnVconfCallBack);
            if (flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged -= OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged -= OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = false;
            }
        }

        /// <summary>
        /// handle vconf callback
        /// </summary>
        /// <param name="node">vconf node that changed</param>
        /// <param name="userData">unused</param>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode keyNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
                string keyName = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.InfoC($"keyNode name: {keyName}");

                UpdateAllElements();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// handle speaker changed
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">event argument, containing next speaker information</param>
        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnSpeakerChanged");
            speakerSelection = e.Route;
            UpdateAllElements();
        }

        /// <summary>
        /// handle AI sound audio changed
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">event argument, containing next speaker information</param>
        private void OnAvocAudioSceneChanged(object sender, AvocAiAudioSceneBasedEventArgs e)
        {
            FSLogger.DebugC($"CompSettingSoundMode OnAvocAudioSceneChanged: {e?.Option ?? -1}");
            UpdateAllElements();
        }

        /// <summary>
        /// handle config int changed
        /// </summary>
        /// <param name="key">changed config key</param>
        /// <param name="changedValue">changed key</param>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC($"CompSettingSoundMode OnCommonConfigChanged key : {FSLogger.GetEnumName(key)} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        /// <summary>
        /// handle config string changed
        /// </summary>
        /// <param name="key">changed config key</param>
        /// <param name="changedValue">changed value</param>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC($"CompSettingSoundMode OnCommonConfigChanged key : {FSLogger.GetEnumName(key)} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        /// <summary>
        /// current source changed handler
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">event argument, containing source id</param>
        private void OnCurrentSourceChanged(object sender, CurrentSourceEventArgs e)
        {
            FSLogger.DebugC($"CompSettingSoundMode OnCurrentSourceChanged sourceID: {e?.sourceID}");
            UpdateAllElements();
        }

        /// <summary>
        /// avoc sound mode changed handler
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">event argument, containing mode information</param>
        private void OnAvocSoundModeChanged(object sender, AvocSoundModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnAvocSoundModeChanged");
            UpdateAllElements();
        }

        /// <summary>
        /// external sound mode changed handler
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">event argument, containing mode information</param>
        private void OnExternalSoundModeChanged(object sender, SoundmodeEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnExternalSoundModeChanged");
            UpdateAllElements();
        }

        /// <summary>
        /// avoc picture mode changed handler
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">event argument, containing mode information</param>
        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnAvocPictureModeChanged");
            UpdateAllElements();
        }

        /// <summary>
        /// update all element with async delay
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.DebugC("UpdateAllElements");
            // Rebuilds are skipped in standby and while quick settings are hidden, so events
            // received then cause no work.
            if (IsStandByMode())
            {
                FSLogger.DebugC("Skip update stand by powerstate");
                return;
            }

            if (!CompSettingCommon.QuickSettingShowState())
            {
                return;
            }

            FSLogger.DebugC($"timerInProgress:{(timerInProgress?"T":"F")}");

            // Calls that arrive while the timer runs are merged. Each one restarts the delay and
            // sets a flag, so a burst of events gives one rebuild when the burst begins and one
            // more in OnTimer after it ends.
            if (timerInProgress)
            {
                updateRequested = true;
                updateTimer.Stop(true);
                updateTimer.Start();
            }
            else
            {
                updateTimer.Start();
                timerInProgress = true;
                lock (autoLock)
                {
                    UpdateAllElementsAsync();
                }
            }
        }

        /// <summary>
        /// async function to generate new elements
        /// </summary>
        private async void UpdateAllElementsAsync()
        {
            // The system queries in GenerateData run off the calling thread. The elements are
            // rebuilt under the lock after the data is ready.
            await Task.Run(() =>
            {
                GenerateData();
            });

            lock (autoLock)
            {
                GenerateElements();
                UpdateEnable();
            }
            // After the first full rebuild, later show and select calls treat the data as live
            // instead of cached.
            useCache = false;
        }

        /// <summary>
        /// Generate data from current sound mode of system
        /// </summary>
        private void GenerateData()
        {
            FSLogger.DebugC("GenerateData entered");

            SoundModeCommon.UpdateAiSoundStatus();

            lock (autoLock)
            {
                currentIndex = 0;
                soundModeData.Clear();

                // Create soundmode list
                int idx = 0;
                if (SoundModeCommon.FlagSoundBarMode())
                {
                    // Create element for Soundbar
                    idx = GenerateSoundBarElements();
                }
                else
                {
                    // Create element for Normal
                    idx = GenerateSoundNormalElements();
                }

                // Exception processing
                if (soundModeData.Count == 0)
                {
                    SoundModeData modeData;

                    modeData.soundMode = SoundMode.Standard;
                    modeData.element = ElementBySoundMode(modeData.soundMode);
                    modeData.flagSoundBarMode = false;
                    soundModeData.Add(idx++, modeData);
                }
            }
        }

        /// <summary>
        /// Generate ui item list
        /// </summary>
        private void GenerateElements()
        {
            lock (autoLock)
            {
                FSLogger.DebugC($"GenerateElements soundModeData count: {soundModeData?.Count ?? -1}");

                copySoundModeData.Clear();
                // Toggling and the popup handlers index this copy. A later GenerateData can then
                // clear soundModeData without changing the list that Elements was built from.
                copySoundModeData = new Dictionary<int, SoundModeData>(soundModeData);

                // Create elements
                SoundMode currentMode = CurrentSoundMode();
                Elements = new Element[copySoundModeData.Count];

                for (int i = 0; i < copySoundModeData.Count; ++i)
                {
                    Elements[i] = copySoundModeData[i].element;

                    // If the current mode is not in the list, currentIndex stays at the 0 that
                    // GenerateData set, so the first entry is shown.
                    if (currentMode == copySoundModeData[i].soundMode)
                    {
                        currentIndex = i;
                    }
                }

                FSLogger.DebugC($"currentIndex: {currentIndex}");

                CurrentElement = Elements[currentIndex];
            }
        }

        /// <summary>
        /// Generate soundmode list for soundbar 
        /// </summary>
        /// <returns> next index for soundmode list </returns>
        private int GenerateSoundBarElements()
        {
            int[] soundModeList = SSCBridgeAPI.GetModeList();
            var intSoundModeList = soundModeList.ToList();
            int idx = 0;
            var soundbarModeList = soundTypeData
                                .Where(p => (p.Value == SoundType.Soundbar))
                                .Select(p => p.Key);

            foreach (int modeItem in intSoundModeList)
            {
                SoundMode mode = (SoundMode)modeItem;
                FSLogger.DebugC($"mode: {modeItem}, ESoundMode: {FSLogger.GetEnumName(mode)}");

                // Modes that the soundbar reports but that are not registered as Soundbar types
                // are dropped. Unknown numbers cast to SoundMode are skipped the same way.
                if (!soundbarModeList.Contains(mode))
                {
                    // no need to show
                    FSLogger.DebugC($"soundModeList do not contain {FSLogger.GetEnumName(mode)}");
                    continue;
                }

                SoundModeData modeData;

                modeData.soundMode = mode;
                modeData.element = ElementBySoundMode(mode);
                modeData.flagSoundBarMode = true;
                soundModeData.Add(idx++, modeData);
            }

            return idx;
        }

        /// <summary>
        /// Generate soundmode list for normal
        /// </summary>
        /// <returns> next index for soundmode list </returns>
        private int GenerateSoundNormalElements()
        {
            int idx = 0;

            try
            {
                SoundMode currentMode = CurrentSoundMode();
                List <SoundMode> soundModeList = soundTypeData
                                    .Where(p => (p.Value == SoundType.Normal))
                                    .Select(p => p.Key).ToList();

                // Check sound mode can be enabled/disabled at current input source
                using (var avocCheckSoundModeByMode = new CheckDeadlock("AvocCheckSoundModeByMode"))
                {
                    foreach (var soundMode in soundModeList)
                    {
                        // The active Game mode is listed without the availability check, so it
                        // still shows while it is in use even if the check would reject it.
                        if (currentMode == SoundMode.Game && soundMode == SoundMode.Game)
                        {
                            FSLogger.DebugC("curret sound mode is Gaem do not check AvocCheckSoundModeByMode");
                        }
                        else if (Avocd.AvocCheckSoundModeByMode((LibavocEnum.AvocAudioSoundModee)soundMode) != LibavocEnum.AvocErrore.AvocErrorOk)
                        {
                            FSLogger.DebugC($"soundMode disalbe: {FSLogger.GetEnumName(soundMode)}");
                            continue;
                        }

                        SoundModeData modeData;

                        modeData.soundMode = soundMode;
                        modeData.element = ElementBySoundMode(soundMode);
                        modeData.flagSoundBarMode = false;
                        soundModeData.Add(idx++, modeData);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return idx;
        }

        /// <summary>
        /// Generate element for sound mode
        /// </summary>
        /// <param name="soundMode">source type</param>
        /// <returns>generated element by soundmode</returns>
        private Element ElementBySoundMode(SoundMode soundMode)
        {
            if (soundUiData.ContainsKey(soundMode))
            {
                return new SoundModeElement(this, soundUiData[soundMode], settingEnable);
            }
            else
            {
                FSLogger.DebugC($"Wrong Sound Mode: {FSLogger.GetEnumName(soundMode)}");
                // Modes with no UI mapping fall back to the Soundbar Standard UI.
                return new SoundModeElement(this, ResourceSoundMode.UIType.SoundbarStandard, settingEnable);
            }
        }

        /// <summary>
        /// get current sound mode
        /// </summary>
        /// <returns>current sound mode</returns>
        private SoundMode CurrentSoundMode()
        {
            // Standard is returned when the query fails or throws.
            SoundMode currentMode = SoundMode.Standard;

            try
            {
                bool flagSoundBarMode = SoundModeCommon.FlagSoundBarMode();
                if (flagSoundBarMode)
                {
                    SoundmodeType curMode = SSCBridgeAPI.GetMode();
                    // The soundbar mode number is cast straight to SoundMode, so the soundbar
                    // values of 100 and up must match the external API's numbering.
                    currentMode = (SoundMode)curMode; // same
                    FSLogger.DebugC($"currentMode: {FSLogger.GetEnumName(curMode)} /soundMode: {FSLogger.GetEnumName(currentMode)}");
                }
                else
                {
                    using (var avocGetSoundMode = new CheckDeadlock("AvocGetSoundMode"))
                    {
                        LibavocEnum.AvocAudioSoundModee avocMode = LibavocEnum.AvocAudioSoundModee.AvocAudioSoundStandard;
                        if (Avocd.AvocGetSoundMode(out avocMode, LibavocEnum.AvocSaveTypee.AvocSaveSystem) != LibavocEnum.AvocErrore.AvocErrorNone)
                        {
                            FSLogger.ErrorC("AvocGetSoundMode is failed");
                        }
                        else
                        {
                            // The avoc mode number is cast straight to SoundMode. This is why the
                            // enum's built-in values, such as Optimize 16 and Game 13, are not
                            // sequential.
                            currentMode = (SoundMode)avocMode; // same
                            FSLogger.DebugC($"currentMode: {FSLogger.GetEnumName(avocMode)} /soundMode: {FSLogger.GetEnumName(currentMode)}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return currentMode;
        }

        /// <summary>
        /// Toggle between enabled SoundModes
        /// </summary>
        private void ToggleSoundMode()
        {
            lock (autoLock)
            {
                // Advances to the next entry and wraps to 0 after the last one, so with 4 entries
                // the index goes 3 -> 0. The dictionary keys run 0..Count-1 because the generators
                // add them with idx++ starting at 0.
                currentIndex = (currentIndex + 1) % copySoundModeData.Count;

                bool currentSoundBarMode = SoundModeCommon.FlagSoundBarMode();
                FSLogger.DebugC($"Set soundMode: {FSLogger.GetEnumName(copySoundModeData[currentIndex].soundMode)}" +
                                $", soundbar: {(copySoundModeData[currentIndex].flagSoundBarMode ? "T" : "F")}" +
                                $", currentSoundBarMode: {(currentSoundBarMode ? "T" : "F")}");

                // If the speaker type changed after the list was built, the list holds modes of
                // the wrong kind. Instead of sending such a mode, the list is rebuilt and the
                // selection is left unapplied.
                if (currentSoundBarMode != copySoundModeData[currentIndex].flagSoundBarMode)
                {
                    FSLogger.ErrorC($"Current SoundBar: {(currentSoundBarMode ? "T" : "F")}" +
                                $" is different from Current UI: {(copySoundModeData[currentIndex].flagSoundBarMode ? "T" : "F")}");
                    UpdateAllElements();
                    return;
                }

                try
                {
                    if (SoundModeCommon.FlagSoundBarMode())
                    {
                        // Set soundbar mode
                        if (SSCBridgeAPI.SetMode((SoundmodeType)copySoundModeData[currentIndex].soundMode) != SetModeResult.OK)
                        {
                            FSLogger.DebugC("SSCBridgeAPI.SetMode is failed");
                        }
                    }
                    else
                    {
                        // When the energy check shows a popup it returns true and the mode is not
                        // set here. The OK or Cancel handler finishes the change later, so
                        // UpdateCurrentElement is skipped on this path.
                        if (EnergyRegulationCheck())
                        {
                            return;
                        }

                        AvocSoundModeSet();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                UpdateCurrentElement();                
            }
        }

        /// <summary>
        /// Set sound mode thorugh native API(avoc)
        /// </summary>
        private void AvocSoundModeSet()
        {
            using (var avocSetSoundMode = new CheckDeadlock("AvocSetSoundMode"))
            {
                if (Avocd.AvocSetSoundMode((LibavocEnum.AvocAudioSoundModee)copySoundModeData[currentIndex].soundMode, LibavocEnum.AvocSaveTypee.AvocSaveSystem) != LibavocEnum.AvocErrore.AvocErrorNone)
                {
                    FSLogger.ErrorC("AvocSetSoundMode is failed");
                }                
            }
        }

        /// <summary>
        /// Update the selected element in the list.
        /// </summary>
        private void UpdateCurrentElement()
        {
            CurrentElement = Elements[currentIndex]; // Indicates the selected sound mode in the list
            UpdateItem();

            KPIManager.SendSelect(this);
            UpdateMenuEnable();
        }

        /// <summary>
        /// Energy Regulation check for the selected soundmode element
        /// </summary>
        /// <returns>Processing energy regulation: true / Non-processing energy regulation: false</returns>
        private bool EnergyRegulationCheck()
        {
            // Check energy regulation
            if (!CompSettingCommon.FlagEnergyRegulation)
            {
                return false; // skip
            }

            // Only Amplify is regulated. Any other mode, or regulation being off, returns false so
            // the caller sets the mode directly.
            SoundMode soundmode = copySoundModeData[currentIndex].soundMode;

            if (soundmode == SoundMode.Amplify)
            {
                ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_AMPLIFY"));
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// popup for energy regulation
        /// </summary>
        /// <param name="option">target option for energy regulation</param>
        private void ShowEnergyRegulationMessageBox(string option)
        {
            List<MessageBox.Button> listButtons;
            listButtons = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.Ok), OnOkButtonSelected),
                new MessageBox.Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.Cancel), OnCancelButtonSelected)
            };
            string title = ResourcePictureMode.Text(ResourcePictureMode.TextType.AdvancedSettings);
            string contents = string.Format(ResourcePictureMode.Text(ResourcePictureMode.TextType.AutoBrightnessLimiterAlert), option);

            // The popup is created through the event manager rather than directly on the calling
            // thread.
            FSEventManager.Send(_ =>
            {
                MessageBox popup = new MessageBox(title, contents, listButtons);
                popup.Show();
            });
        }

        /// <summary>
        /// handler of Cancel button on popup
        /// </summary>
        private void OnCancelButtonSelected()
        {
            // Move to the next list.
            currentIndex = (currentIndex + 1) % copySoundModeData.Count;

            if (EnergyRegulationCheck())
            {
                return;
            }

            AvocSoundModeSet();
            UpdateCurrentElement();
        }

        /// <summary>
        /// handler of OK button on popup
        /// </summary>
        private void OnOkButtonSelected()
        {
            // OK applies the regulated mode that was held back in ToggleSoundMode, then updates
            // the display the same way UpdateCurrentElement does.
            using (var avocSetSoundModeEx = new CheckDeadlock("AvocSetSoundMode"))
            {
                if (Avocd.AvocSetSoundMode((LibavocEnum.AvocAudioSoundModee)copySoundModeData[currentIndex].soundMode, LibavocEnum.AvocSaveTypee.AvocSaveSystem) != LibavocEnum.AvocErrore.AvocErrorNone)
                {
                    FSLogger.Error($"AvocSetSoundMode is failed");
                }

                CurrentElement = Elements[currentIndex]; // Indicates the selected sound mode in the list
                UpdateItem();
                KPIManager.SendSelect(this);
                UpdateMenuEnable();
            }
        }

        /// <summary>
        /// handler of external speaker hand shaking change
        /// </summary>
        /// <param name="key">config int key</param>
        /// <param name="changedValue">changedValue value</param>
        private void OnExtSpeakerHandshakingChanged(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC($"key: {FSLogger.GetEnumName(key)} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        /// <summary>
        /// update enable value
        /// </summary>
        public override void UpdateEnable()
        {
            CompSettingEnableChecker.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SOUND_MODE_MENU_ID);
            CompSettingEnableChecker.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID);

            UpdateEnableStatus();
        }

        /// <summary>
        /// handle enable status change
        /// </summary>
        /// <param name="key">enable status key</param>
        /// <param name="changedValue">changed enable status value</param>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC($"key: {key}, changedValue: {(changedValue ? "T" : "F")}");
            UpdateEnableStatus();
        }

        /// <summary>
        /// update enable status
        /// </summary>
        private void UpdateEnableStatus()
        {
            FSLogger.InfoC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));
            // For any external output route, the enable state comes from the external sound mode
            // menu id. Other routes use the built-in sound mode menu id.
            if ((speakerSelection == SoundTvOutputRoute.ExternalArc) ||    // Speaker selection ARC
                (speakerSelection == SoundTvOutputRoute.ExternalEarcPcm) || // Speaker selection eARC/PCM
                (speakerSelection == SoundTvOutputRoute.ExternalEarcNonPcm) ||  // Speaker selection eARC/Non-PCM
                (speakerSelection == SoundTvOutputRoute.ExternalOptic) ||    // Speaker selection Optical
                (speakerSelection == SoundTvOutputRoute.ExternalBluetooth) || // Speaker selection Bluetooth
                (speakerSelection == SoundTvOutputRoute.ExternalAfterDsp) ||  // Speaker selection After DSP
                (speakerSelection == SoundTvOutputRoute.ExternalAfterDspArc) // Speaker selection After DSP/ARC/eARC

            )
            {
                CompSettingEnableChecker.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, out bool enable);
                flagEnable = enable;
            }
            else
            {
                CompSettingEnableChecker.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SOUND_MODE_MENU_ID, out bool enable);
                flagEnable = enable;
            }

            SetEnableStatus(flagEnable);
            UpdateMenuEnable();
        }

        /// <summary>
        /// TVSSignal interface implementation
        /// </summary>
        /// <param name="signal">received signal type</param>
        public void OnTvsSignalReceived(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.OUTPUT_CHANGED:
                case SignalType.SOURCE_CEC_DEVICE_UPDATED:
                    // Output and CEC changes only refresh the enable state, and only while quick
                    // settings are shown.
                    if(!CompSettingCommon.QuickSettingShowState())
                    {
                        return;
                    }
                    UpdateEnableStatus();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// check method timer handler
        /// </summary>
        /// <returns>always false to process only once per startup</returns>
        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");

            // A rebuild runs here only if another request arrived during the delay. The first
            // rebuild was already started when the timer began.
            if (updateRequested)
            {
                lock (autoLock)
                {
                    UpdateAllElementsAsync();
                }
                updateRequested = false;
            }
            // Clearing this lets the next UpdateAllElements call start a rebuild straight away
            // instead of deferring it.
            timerInProgress = false;

            // Returning false makes this a one-shot timer. UpdateAllElements starts it again when
            // needed.
            return false;
        }

        private void InitializeSoundTypeData()
        {
            // Which built-in modes are offered depends on this device config value: 1 adds
            // Adative, 2 adds Optimize, 3 adds Music, Movie and ClearVoice, and any other value
            // gives only Standard, Amplify and Game. Soundbar modes are always registered after
            // the switch, whatever the value.
            int speakerConfig = system_info.GetCustomInt("com.quavilor/featureconf/sound.sound_mode_support_type_tv_spk_out");

            FSLogger.InfoC($"speakerConfig: {speakerConfig}");

            switch (speakerConfig)
            {
                case 1:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Adative, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);
                    break;
                case 2:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Optimize, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);
                    break;
                case 3:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Music, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Movie, SoundType.Normal);
                    soundTypeData.Add(SoundMode.ClearVoice, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);
                    break;
                default:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);
                    break;
            }

            // soundbar
            soundTypeData.Add(SoundMode.SoundbarStandard, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarDtsVirtualX, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarMusic, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSpeech, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSport, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarMovie, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarNight, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSurround, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSmart, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarGame, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarAdaptive, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarBassBoost, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarAdaptivePlus, SoundType.Soundbar);
        }

        private void InitializeSoundUiData()
        {
            soundUiData.Add(SoundMode.Standard, ResourceSoundMode.UIType.Standard);
            soundUiData.Add(SoundMode.Music, ResourceSoundMode.UIType.Music);
            soundUiData.Add(SoundMode.Movie, ResourceSoundMode.UIType.Movie);
            soundUiData.Add(SoundMode.ClearVoice, ResourceSoundMode.UIType.ClearVoice);
            soundUiData.Add(SoundMode.Optimize, ResourceSoundMode.UIType.Optimize);
            soundUiData.Add(SoundMode.Adative, ResourceSoundMode.UIType.Adaptive);
            soundUiData.Add(SoundMode.Amplify, ResourceSoundMode.UIType.Amplify);
            soundUiData.Add(SoundMode.Game, ResourceSoundMode.UIType.Game);
            soundUiData.Add(SoundMode.SoundbarStandard, ResourceSoundMode.UIType.SoundbarStandard);
            soundUiData.Add(SoundMode.SoundbarDtsVirtualX, ResourceSoundMode.UIType.SoundbarDtsVirtualX);
            soundUiData.Add(SoundMode.SoundbarMusic, ResourceSoundMode.UIType.SoundbarMusic);
            soundUiData.Add(SoundMode.SoundbarSpeech, ResourceSoundMode.UIType.SoundbarSpeech);
            soundUiData.Add(SoundMode.SoundbarSport, ResourceSoundMode.UIType.SoundbarSport);
            soundUiData.Add(SoundMode.SoundbarMovie, ResourceSoundMode.UIType.SoundbarMovie);
            soundUiData.Add(SoundMode.SoundbarNight, ResourceSoundMode.UIType.SoundbarNight);
            soundUiData.Add(SoundMode.SoundbarSurround, ResourceSoundMode.UIType.SoundbarSurround);
            soundUiData.Add(SoundMode.SoundbarSmart, ResourceSoundMode.UIType.SoundbarSmart);
            soundUiData.Add(SoundMode.SoundbarGame, ResourceSoundMode.UIType.SoundbarGame);
            soundUiData.Add(SoundMode.SoundbarAdaptive, ResourceSoundMode.UIType.SoundbarAdaptive);
            soundUiData.Add(SoundMode.SoundbarBassBoost, ResourceSoundMode.UIType.SoundbarBassBoost);
            soundUiData.Add(SoundMode.SoundbarAdaptivePlus, ResourceSoundMode.UIType.SoundbarAdaptivePlus);
        }
    }
}
