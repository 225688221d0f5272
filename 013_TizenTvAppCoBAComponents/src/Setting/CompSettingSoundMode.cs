/*
 * Builds and runs a quick-settings entry that cycles the sound mode, either through the TV's audio
 * service (Avocd) or through an attached soundbar (SSCBridgeAPI). GenerateData asks the active
 * output which modes are available and fills soundModeData. GenerateElements copies that list into
 * copySoundModeData and the Elements array, and points currentIndex at the mode now in effect.
 * Selecting the entry advances currentIndex and applies the next mode. Many system events funnel
 * into UpdateAllElements, which uses an 800 ms timer to merge bursts of rebuilds. Enable state is
 * worked out separately from the active speaker route and mute state, and shared state is guarded
 * by autoLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Logger;
using Tizen.TV.Multimedia;
using Tizen.TV.System.Avoc;
using Tizen.TV.Connectivity.ExternalSpeaker;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.Tv.App.CoBA.Components.Hotel;
using static Tizen.TV.Service.CoBA.Core.Component;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingSoundMode : CompSettingAcceleratorBase, IConfigStrListener, IConfigIntListener,
        ITimer, IEnableListener, ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.soundmode";
        /// <summary>
        /// Length in milliseconds of the window in which repeated rebuild requests are merged into
        /// one follow-up rebuild.
        /// </summary>
        private readonly static uint TIMER_UPDATE_DELAY = 800;
        /// <summary>
        /// True while OnAvocSoundModeChanged and OnExternalSoundModeChanged are subscribed.
        /// RegisterUpdateHandler, UnregisterUpdateHandler and the focus handlers all check it so
        /// that neither event is subscribed twice or removed when it is not subscribed.
        /// </summary>
        private bool flagRegisterSoundModeChanged = false;

        /// <summary>
        /// Working list of offered modes, keyed 0..n-1 in display order. GenerateData clears and
        /// refills it under autoLock, sometimes on a thread-pool thread.
        /// </summary>
        private Dictionary<int, SoundModeData> soundModeData = new Dictionary<int, SoundModeData>();
        /// <summary>
        /// Snapshot of soundModeData taken by GenerateElements. Toggling and the dialog callbacks
        /// index this copy, so their indexes stay consistent with Elements while soundModeData is
        /// being rebuilt.
        /// </summary>
        private Dictionary<int, SoundModeData> copySoundModeData = new Dictionary<int, SoundModeData>();
        /// <summary>
        /// Position in copySoundModeData and Elements of the mode shown as current. It wraps modulo
        /// the list length when the mode is toggled.
        /// </summary>
        private int currentIndex = 0;
        private CSTimer updateTimer = null;
        /// <summary>
        /// timerInProgress marks an open merge window. updateRequested records that at least one
        /// more rebuild was asked for during that window.
        /// </summary>
        private bool timerInProgress = false;
        private bool updateRequested = false;
        /// <summary>
        /// Holds an initial route value until the constructor overwrites it with
        /// SoundManagerGetSpeakerSelection. OnSpeakerChanged later replaces it, and
        /// UpdateEnableStatus reads it to pick which enable flag applies.
        /// </summary>
        private SoundTvOutputRoute speakerSelection = (SoundTvOutputRoute)7;
        /// <summary>
        /// Last computed enable state. OnSelected reads it, and UpdateEnableStatus rewrites it.
        /// </summary>
        private bool flagEnable = true;

        /// <summary>
        /// Maps each supported mode to the output type it belongs to, TV speaker or soundbar. The
        /// generators filter on it.
        /// </summary>
        private Dictionary<SoundMode, SoundType> soundTypeData = new Dictionary<SoundMode, SoundType>();
        /// <summary>
        /// Maps each mode to the UI resource type that ElementBySoundMode uses to build its
        /// element.
        /// </summary>
        private Dictionary<SoundMode, ResourceSoundMode.UIType> soundUiData = new Dictionary<SoundMode, ResourceSoundMode.UIType>();

        public CompSettingSoundMode(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            // The two lookup tables must be filled before GenerateData, because the generators and
            // ElementBySoundMode read them. The speaker route is read first so later enable checks
            // start from the real route.
            using (new CheckTime("CompSettingSoundMode Constructor"))
            {
                Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
                FSLogger.InfoC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));
                InitializeSoundTypeData();
                InitializeSoundUiData();
                GenerateData();
                GenerateElements();
            }
        }

        /// <summary>
        /// Besides the base refresh, this triggers a full rebuild. UpdateAllElements drops requests
        /// while quick settings are hidden, so this is what brings the list up to date when it is
        /// shown.
        /// </summary>
        public override void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow");
            base.UpdateByOnShow();
            UpdateAllElements();
        }

        ~CompSettingSoundMode()
        {
            FSLogger.DebugC("Destructor");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSoundMode(parent, instanceId);
        }

        /// <summary>
        /// The timer is created before RegisterUpdateHandler because the handlers it subscribes
        /// call UpdateAllElements, which starts updateTimer. If creating the timer throws, the
        /// error is only logged.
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
                FSLogger.ErrorC("Can't create timer %s1", e.Message);
            }
            RegisterUpdateHandler();
            lock (autoLock)
            {
                UpdateElements();
            }
        }

        /// <summary>
        /// Removes every subscription that RegisterUpdateHandler added.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            FSLogger.DebugC("OnExit");
            UnregisterUpdateHandler();
        }

        /// <summary>
        /// Returns true when the caller app id equals the literal shown, or when the menu return
        /// type is "equalizer".
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            var callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CALLER_APP_ID);
            FSLogger.DebugC("CallerAppId: %s1", callerAppId);
            return callerAppId == "org.tizen.ug-load" || CheckMenuReturnType("equalizer");
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_SOUND_MODE";
        }

        /// <summary>
        /// While the entry has focus, the two sound-mode-changed events are unsubscribed. A mode
        /// change made by toggling here therefore updates the element directly and does not also
        /// cause a full rebuild through those events. OnUnfocused subscribes them again.
        /// </summary>
        public override void OnFocused(Tizen.TV.Service.CoBA.BPI.Element element)
        {
            base.OnFocused(element);

            UpdateMenuEnable();

            if (flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged -= OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged -= OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = false;
            }
        }

        public override void OnUnfocused(Tizen.TV.Service.CoBA.BPI.Element element)
        {
            base.OnUnfocused(element);

            if (flagRegisterSoundModeChanged == false)
            {
                Avocd.SoundModeChanged += OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged += OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = true;
            }
        }

        /// <summary>
        /// If SoundModeCommon.ShowDisableInfomation returns true for the current enable flag and
        /// for whether the active mode is Game, selection stops there and no mode is applied.
        /// Otherwise the next mode is applied under autoLock.
        /// </summary>
        public override void OnSelected(Tizen.TV.Service.CoBA.BPI.Element element)
        {
            lock (autoLock)
            {
                base.OnSelected(element);

                SoundMode currentSoundMode = CurrentSoundMode();
                bool flagGameMode = currentSoundMode == SoundMode.Game;

                if (SoundModeCommon.ShowDisableInfomation(flagEnable, flagGameMode))
                {
                    return;
                }

                ToggleSoundMode();
            }
        }
        /// <summary>
        /// Runs on a parallel thread and asks each SoundModeMenuItem in the current element's menu
        /// to refresh its enable state. The non-short-circuit |= makes sure every item is updated
        /// even after one reports a change. UpdateItem is posted through FSEventManager only when
        /// at least one item changed.
        /// </summary>
        private void UpdateMenuEnable()
        {
            FSParallelThread.Task((object o) =>
            {
                bool updated = false;
                if (CurrentElement?.Menu != null)
                {
                    foreach (var item in CurrentElement.Menu)
                    {
                        if (item is SoundModeMenuItem soundModeItem)
                        {
                            updated |= soundModeItem.UpdateEnable();
                        }
                    }
                }

                if (updated)
                {
                    FSLogger.DebugC("Changd UpdateItem");
                    FSEventManager.Send((FSEventManager.Object _) =>
                    {
                        UpdateItem();
                    });
                }
                return null;
            });
        }

        /// <summary>
        /// Builds a tag from the enum name of the mode in effect, for example SoundMode.Amplify
        /// gives "SM_Amplify". A value that is not a named member prints as its number.
        /// </summary>
        public override string AcceleratorInfo()
        {
            return "SM_" + CurrentSoundMode().ToString();
        }

        /// <summary>
        /// Subscribes to every source that can change the offered modes or the enable state: TV
        /// service signals, speaker and picture-mode events, config keys, enable-checker menu ids
        /// and a vconf key. Most of these lead to UpdateAllElements. The enable-checker and TV
        /// signal callbacks only recompute enable state. The force parameter is not read.
        /// UnregisterUpdateHandler must mirror this list.
        /// </summary>
        private void RegisterUpdateHandler(bool force = true)
        {
            FSLogger.DebugC("RegisterUpdateHandler");
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(
                Tizen.TV.Broadcast.TVService.Types.SignalType.SoundModeSettingInformationCoba, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(
                Tizen.TV.Broadcast.TVService.Types.SignalType.ExternalSoundoutput, this);
            Audio.speakerChanged += OnSpeakerChanged;
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Avocd.AiAudioSceneBased += OnAvocAudioSceneChanged;
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SOUND_AVAILABLE_SPEAKER_OUTPUT, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.MUTE_STATE_BY_AV, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.YTNREAPP_MODEL_CODE, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.YTNREAPP_DETAIL_MODEL_CODE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AI_SOUND_ON_OFF, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SOUND_MODE_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, this);
            Vconf.NotifyKeyChanged("db/aisound-app/ava_onoff_flag", OnVconfCallBack, IntPtr.Zero);
            if (flagRegisterSoundModeChanged == false)
            {
                Avocd.SoundModeChanged += OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged += OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = true;
            }
            // Recomputes enable state once at registration, so it does not wait for the first
            // event.
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            FSLogger.DebugC("UnregisterUpdateHandler");
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(
                Tizen.TV.Broadcast.TVService.Types.SignalType.SoundModeSettingInformationCoba, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(
                Tizen.TV.Broadcast.TVService.Types.SignalType.ExternalSoundoutput, this);
            Audio.speakerChanged -= OnSpeakerChanged;
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Avocd.AiAudioSceneBased -= OnAvocAudioSceneChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SOUND_AVAILABLE_SPEAKER_OUTPUT, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.MUTE_STATE_BY_AV, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AI_SOUND_ON_OFF, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.YTNREAPP_MODEL_CODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.YTNREAPP_DETAIL_MODEL_CODE, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SOUND_MODE_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, this);
            Vconf.IgnoreKeyChanged("db/aisound-app/ava_onoff_flag", OnVconfCallBack);
            if (flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged -= OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged -= OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = false;
            }
        }

        /// <summary>
        /// Marshals the native key node only to read the changed key name for the log, then
        /// rebuilds. Any exception is logged and not passed back to the native caller.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode vconfNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string name = Marshal.PtrToStringAnsi(vconfNode.keyname);
                FSLogger.InfoC("keyNode name: %s1", name);
                UpdateAllElements();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// The new route is stored before the rebuild. The rebuild ends in UpdateEnable, which
        /// reads speakerSelection to choose the external or TV enable flag.
        /// </summary>
        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnSpeakerChanged");
            speakerSelection = e.Route;
            UpdateAllElements();
        }

        private void OnAvocAudioSceneChanged(object sender, AvocAiAudioSceneBasedEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnAvocAudioSceneChanged: %d1", e?.Option ?? -1);
            UpdateAllElements();
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("CompSettingSoundMode OnCommonConfigChanged key : %s1 /changedValue: %d1", FSLogger.GetEnumName(key), changedValue);
            UpdateAllElements();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("CompSettingSoundMode OnCommonConfigChanged key : %s1 /changedValue: %s2", FSLogger.GetEnumName(key), changedValue);
            UpdateAllElements();
        }

        private void OnCurrentSourceChanged(object sender, CurrentSourceEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnCurrentSourceChanged sourceID: %s1", e?.sourceID);
            UpdateAllElements();
        }

        private void OnAvocSoundModeChanged(object sender, AvocSoundModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnAvocSoundModeChanged");
            UpdateAllElements();
        }

        private void OnExternalSoundModeChanged(object sender, SoundmodeEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnExternalSoundModeChanged");
            UpdateAllElements();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.DebugC("CompSettingSoundMode OnAvocPictureModeChanged");
            UpdateAllElements();
        }

        /// <summary>
        /// Drops the request in standby or when quick settings are not shown. Otherwise the first
        /// request opens an 800 ms window and rebuilds at once. Later requests inside the window
        /// only set updateRequested, and OnTimer performs one more rebuild when the window closes.
        /// For example, three events 100 ms apart give one immediate rebuild and one at about 800
        /// ms.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.DebugC("UpdateAllElements");
            if (IsStandByMode())
            {
                FSLogger.DebugC("Skip update stand by powerstate");
                return;
            }
            if (CompSettingCommon.QuickSettingShowState() == false)
            {
                return;
            }
            FSLogger.DebugC("timerInProgress:%s1", timerInProgress ? "T" : "F");
            if (timerInProgress)
            {
                updateRequested = true;
            }
            else
            {
                updateTimer.Start("UpdateAllElements");
                timerInProgress = true;
                lock (autoLock)
                {
                    UpdateAllElementsAsync();
                }
            }
        }

        /// <summary>
        /// Querying the audio services in GenerateData runs on the thread pool. After the await,
        /// the elements and enable state are rebuilt under autoLock from whatever GenerateData
        /// produced.
        /// </summary>
        private async void UpdateAllElementsAsync()
        {
            await Task.Run(() =>
            {
                GenerateData();
            });

            lock (autoLock)
            {
                GenerateElements();
                UpdateEnable();
            }
        }

        /// <summary>
        /// Refreshes the AI sound status first, then rebuilds the list from the soundbar if
        /// soundbar mode is active, otherwise from the TV audio service. Keys are consecutive from
        /// 0, which GenerateElements relies on when it indexes by position.
        /// </summary>
        private void GenerateData()
        {
            FSLogger.DebugC("GenerateData entered");

            SoundModeCommon.UpdateAiSoundStatus();

            lock (autoLock)
            {
                currentIndex = 0;
                soundModeData.Clear();

                int index = 0;
                if (SoundModeCommon.FlagSoundBarMode())
                {
                    index = GenerateSoundBarElements();
                }
                else
                {
                    index = GenerateSoundNormalElements();
                }

                // Never leaves the list empty. For example, if the audio service rejects every TV
                // mode, a single Standard entry is added so Elements and currentIndex stay valid.
                if (soundModeData.Count == 0)
                {
                    SoundModeData data;
                    data.soundMode = SoundMode.Standard;
                    data.element = ElementBySoundMode(SoundMode.Standard);
                    data.flagSoundBarMode = false;
                    soundModeData.Add(index++, data);
                }
            }
        }
        /// <summary>
        /// Snapshots the list, builds one Element per entry, and selects the entry whose mode
        /// equals the mode now in effect. If none matches, currentIndex keeps the 0 set by
        /// GenerateData. For example, the list Standard, Amplify, Game with Amplify active gives
        /// three elements and currentIndex 1.
        /// </summary>
        private void GenerateElements()
        {
            lock (autoLock)
            {
                FSLogger.DebugC("GenerateElements soundModeData count: %d1", soundModeData?.Count ?? -1);

                copySoundModeData.Clear();
                copySoundModeData = new Dictionary<int, SoundModeData>(soundModeData);

                SoundMode currentSoundMode = CurrentSoundMode();
                Elements = new Tizen.TV.Service.CoBA.BPI.Element[copySoundModeData.Count];
                for (int i = 0; i < copySoundModeData.Count; i++)
                {
                    Elements[i] = copySoundModeData[i].element;
                    if (currentSoundMode == copySoundModeData[i].soundMode)
                    {
                        currentIndex = i;
                    }
                }
                FSLogger.DebugC("currentIndex: %d1", currentIndex);
                CurrentElement = Elements[currentIndex];
            }
        }

        /// <summary>
        /// Follows the soundbar's own mode order and keeps only values that soundTypeData maps to
        /// Soundbar. For example, a reported list 100, 105, 200 yields entries 0 and 1 for
        /// SoundbarStandard and SoundbarNight, and 200 is skipped. Returns the next free key.
        /// </summary>
        private int GenerateSoundBarElements()
        {
            var modeList = SSCBridgeAPI.GetModeList();
            List<int> soundModeList = modeList.ToList<int>();
            int index = 0;
            var typeSoundBarElement = soundTypeData.Where(p => p.Value == SoundType.Soundbar).Select(p => p.Key);
            foreach (int modeInt in soundModeList)
            {
                SoundMode mode = (SoundMode)modeInt;
                FSLogger.DebugC("mode: %d1, ESoundMode: %s1", modeInt, FSLogger.GetEnumName(mode));
                if (!typeSoundBarElement.Contains(mode))
                {
                    FSLogger.DebugC("soundModeList do not contain %s1", FSLogger.GetEnumName(mode));
                    continue;
                }

                SoundModeData data;
                data.soundMode = mode;
                data.element = ElementBySoundMode(mode);
                data.flagSoundBarMode = true;
                soundModeData.Add(index++, data);
            }

            return index;
        }

        /// <summary>
        /// Offers each TV-speaker mode from soundTypeData, in the order that dictionary enumerates
        /// them, that the audio service accepts. An exception stops the loop, but entries added
        /// before it are kept, and the count reached so far is returned.
        /// </summary>
        private int GenerateSoundNormalElements()
        {
            int index = 0;
            try
            {
                var currentSoundMode = CurrentSoundMode();
                var typeNormalElement = soundTypeData.Where(p => p.Value == SoundType.Normal).Select(p => p.Key).ToList();
                using (new CheckDeadlock("AvocCheckSoundModeByMode"))
                {
                    foreach (SoundMode mode in typeNormalElement)
                    {
                        // When Game is the active mode, Game skips the availability check, so it
                        // stays listed and can be shown as current.
                        bool checkGameMode = currentSoundMode == SoundMode.Game && mode == SoundMode.Game;
                        if (checkGameMode)
                        {
                            FSLogger.DebugC("curret sound mode is Gaem do not check AvocCheckSoundModeByMode");
                        }
                        else if (Avocd.AvocCheckSoundModeByMode(mode) == LibavocEnum.AvocErrore.AVOC_ERROR_OK == false)
                        {
                            FSLogger.DebugC("soundMode disalbe: %s1", FSLogger.GetEnumName(mode));
                            continue;
                        }

                        SoundModeData data;
                        data.soundMode = mode;
                        data.element = ElementBySoundMode(mode);
                        data.flagSoundBarMode = false;
                        soundModeData.Add(index++, data);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return index;
        }

        /// <summary>
        /// Every SoundMode member has a UI type in soundUiData. A value outside the enum, such as a
        /// number reported by the soundbar, gets the soundbar Standard look.
        /// </summary>
        private Tizen.TV.Service.CoBA.BPI.Element ElementBySoundMode(SoundMode soundMode)
        {
            if (soundUiData.ContainsKey(soundMode))
            {
                return new SoundModeElement(this, soundUiData[soundMode], settingEnable);
            }
            else
            {
                FSLogger.DebugC("Wrong Sound Mode: %s1", FSLogger.GetEnumName(soundMode));
                return new SoundModeElement(this, ResourceSoundMode.UIType.SoundBarStandard, settingEnable);
            }
        }

        /// <summary>
        /// Reads the active mode from the soundbar or from the TV audio service's current cache and
        /// casts it numerically into SoundMode. This relies on the enum values below matching those
        /// services' values. On a failed read or an exception it returns Standard.
        /// </summary>
        private SoundMode CurrentSoundMode()
        {
            SoundMode currentMode = SoundMode.Standard;
            try
            {
                bool isSoundbarMode = SoundModeCommon.FlagSoundBarMode();
                if (isSoundbarMode)
                {
                    SoundmodeType soundMode = SSCBridgeAPI.GetMode();
                    currentMode = (SoundMode)soundMode;
                    FSLogger.DebugC("currentMode: %s1 /soundMode: %s2",
                        FSLogger.GetEnumName(soundMode), FSLogger.GetEnumName(currentMode));
                }
                else
                {
                    using (new CheckDeadlock("AvocGetSoundMode"))
                    {
                        LibavocEnum.AvocAudioSoundModee soundMode = LibavocEnum.AvocAudioSoundModee.AVOC_AUDIO_SOUND_MODE_STANDARD;
                        bool isFailed = Avocd.AvocGetSoundMode(out soundMode, LibavocEnum.AvocSaveTypee.AVOC_CACHE_TYPE_CURRENT) != 0;
                        if (isFailed)
                        {
                            FSLogger.ErrorC("AvocGetSoundMode is failed");
                        }
                        else
                        {
                            currentMode = (SoundMode)soundMode;
                            FSLogger.DebugC("currentMode: %s1 /soundMode: %s2",
                                FSLogger.GetEnumName(soundMode), FSLogger.GetEnumName(currentMode));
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
        /// Advances cyclically, for example from index 2 of 3 back to 0. If soundbar mode was
        /// switched on or off after the list was built, the list is rebuilt instead and nothing is
        /// applied. A soundbar SetMode failure is only logged, and the element still moves to the
        /// new index.
        /// </summary>
        private void ToggleSoundMode()
        {
            lock (autoLock)
            {
                currentIndex = (currentIndex + 1) % copySoundModeData.Count;
                bool isCurrentSoundBarMode = SoundModeCommon.FlagSoundBarMode();
                FSLogger.DebugC("Set soundMode: %s1, soundbar: %s2, currentSoundBarMode: %s3", FSLogger.GetEnumName(copySoundModeData[currentIndex].soundMode),
                    copySoundModeData[currentIndex].flagSoundBarMode ? "T" : "F", isCurrentSoundBarMode ? "T" : "F");

                if (isCurrentSoundBarMode != copySoundModeData[currentIndex].flagSoundBarMode)
                {
                    FSLogger.ErrorC("Current SoundBar: %s1 is different from Current UI: %s2", isCurrentSoundBarMode ? "T" : "F",
                        copySoundModeData[currentIndex].flagSoundBarMode ? "T" : "F");
                    UpdateAllElements();
                    return;
                }

                try
                {
                    if (SoundModeCommon.FlagSoundBarMode())
                    {

                        if (SSCBridgeAPI.SetMode((SoundmodeType)copySoundModeData[currentIndex].soundMode) != 0)
                        {
                            FSLogger.DebugC("SSCBridgeAPI.SetMode is failed");
                        }
                    }
                    else
                    {
                        // When the energy check shows its dialog, the method returns with
                        // currentIndex already advanced to the blocked mode. The OK and Cancel
                        // callbacks act on that index, and the element is left unchanged until
                        // then.
                        bool res = EnergyRegulationCheck();
                        if (res)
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
        /// Applies the mode at currentIndex to the TV audio service's current cache. A failure is
        /// only logged.
        /// </summary>
        private void AvocSoundModeSet()
        {
            using (new CheckDeadlock("AvocSetSoundMode"))
            {
                bool isFailed = Avocd.AvocSetSoundMode(copySoundModeData[currentIndex].soundMode, LibavocEnum.AvocSaveTypee.AVOC_CACHE_TYPE_CURRENT) != 0;
                if (isFailed)
                {
                    FSLogger.ErrorC("AvocSetSoundMode is failed");
                }
            }
        }

        /// <summary>
        /// Points CurrentElement at the new index, redraws the item, reports the selection to
        /// KPIManager and refreshes the menu items' enable states.
        /// </summary>
        private void UpdateCurrentElement()
        {
            CurrentElement = Elements[currentIndex];
            UpdateItem();
            KPIManager.SendSelect(this);
            UpdateMenuEnable();
        }

        /// <summary>
        /// Returns true, after showing a confirmation dialog, only when energy regulation is on and
        /// the target mode is Amplify. Every other case returns false so the caller applies the
        /// mode directly.
        /// </summary>
        private bool EnergyRegulationCheck()
        {
            if (CompSettingCommon.FlagEnergyRegulation == false)
            {
                return false;
            }

            SoundMode currentMode = copySoundModeData[currentIndex].soundMode;
            if (currentMode == SoundMode.Amplify)
            {
                ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_AMPLIFY"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// The button texts are built here, and the dialog itself is created and shown inside a
        /// callback posted through FSEventManager.
        /// </summary>
        private void ShowEnergyRegulationMessageBox(string option)
        {
            List<Button> listButtons = new List<Button>()
            {
                new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.OK),
                    OnOkButtonSelected),
                new Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.Cancel),
                    OnCancelButtonSelected)
            };
            var title = ResourcePictureMode.Text(ResourcePictureMode.TextType.VideoAreaEnergySavingMode);
            var contents = string.Format(ResourcePictureMode.Text(ResourcePictureMode.TextType.EnergySavingModeMayBeReduced), option);

            FSEventManager.Send((FSEventManager.Object o) =>
            {
                MessageBox mb = new MessageBox(title, contents, listButtons);
                mb.Show();
            });
        }

        /// <summary>
        /// Cancel skips past the blocked mode to the next one. For example, with Standard, Amplify,
        /// Game and Amplify at index 1, it applies Game at index 2. The energy check runs again on
        /// the new target. In a one-entry list the index stays put, so the dialog appears again.
        /// </summary>
        private void OnCancelButtonSelected()
        {
            currentIndex = (currentIndex + 1) % copySoundModeData.Count;
            bool res = EnergyRegulationCheck();
            if (res)
            {
                return;
            }

            AvocSoundModeSet();
            UpdateCurrentElement();
        }

        /// <summary>
        /// OK applies the blocked mode at currentIndex anyway and then performs the same element
        /// update as UpdateCurrentElement.
        /// </summary>
        private void OnOkButtonSelected()
        {
            using (new CheckDeadlock("AvocSetSoundMode"))
            {
                bool isFailed = Avocd.AvocSetSoundMode(copySoundModeData[currentIndex].soundMode, LibavocEnum.AvocSaveTypee.AVOC_CACHE_TYPE_CURRENT) != 0;
                if (isFailed)
                {
                    FSLogger.Error("AvocSetSoundMode is failed");
                }

                CurrentElement = Elements[currentIndex];
                UpdateItem();
                KPIManager.SendSelect(this);
                UpdateMenuEnable();
            }
        }

        private void OnExtSpeakerHandshakingChanged(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("key: %s1 /changedValue: %d1", FSLogger.GetEnumName(key), changedValue);
            UpdateAllElements();
        }

        /// <summary>
        /// Refreshes the enable checker's cached flags for both menu ids before recomputing the
        /// local enable state from them.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SOUND_MODE_MENU_ID);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID);
            UpdateEnableStatus();
        }

        /// <summary>
        /// Enable-checker callback. It recomputes enable state from cached flags and does not
        /// rebuild the mode list.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue: %s2", key, changedValue ? "T" : "F");
            UpdateEnableStatus();
        }

        /// <summary>
        /// The listed route values make the external sound mode flag decide enable state. Every
        /// other route uses the TV sound mode flag. Mute can only turn an enabled entry off: it
        /// applies when MUTE_STATE_BY_AV reads successfully as true. A failed read leaves the flag
        /// as it was.
        /// </summary>
        private void UpdateEnableStatus()
        {
            FSLogger.InfoC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));
            bool enableCache;
            if (speakerSelection == (SoundTvOutputRoute)2
                || speakerSelection == (SoundTvOutputRoute)3
                || speakerSelection == (SoundTvOutputRoute)4
                || speakerSelection == (SoundTvOutputRoute)1
                || speakerSelection == (SoundTvOutputRoute)8
                || speakerSelection == (SoundTvOutputRoute)9
                || speakerSelection == (SoundTvOutputRoute)10)
            {
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, out enableCache);
                flagEnable = enableCache;
            }
            else
            {
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SOUND_MODE_MENU_ID, out enableCache);
                flagEnable = enableCache;
            }

            bool muteState;
            if (flagEnable &&
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.MUTE_STATE_BY_AV, out muteState) && muteState)
            {
                flagEnable = false;
            }
            SetEnableStatus(flagEnable);
            UpdateMenuEnable();
        }

        /// <summary>
        /// Both subscribed TV service signals only recompute enable state. Any other signal is
        /// ignored.
        /// </summary>
        public void OnTvsSignalReceived(Tizen.TV.Broadcast.TVService.Types.SignalType signal)
        {
            switch (signal)
            {
                case Tizen.TV.Broadcast.TVService.Types.SignalType.SoundModeSettingInformationCoba:
                case Tizen.TV.Broadcast.TVService.Types.SignalType.ExternalSoundoutput:
                    UpdateEnableStatus();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Closes the merge window. If any request arrived during the window, exactly one more
        /// rebuild runs, and both flags are cleared so the next UpdateAllElements starts a fresh
        /// window.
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

        /// <summary>
        /// A device feature integer picks the TV-speaker mode set. For example, value 3 gives six
        /// modes, Standard through Game, and any value other than 1, 2 or 3 gives Standard, Amplify
        /// and Game. All soundbar modes are always added. Dictionary.Add throws on a duplicate key,
        /// so this must run only once per instance.
        /// </summary>
        private void InitializeSoundTypeData()
        {
            int speakerConfig = system_info.GetCustomInt("com.quavilor/featureconf/sound.sound_mode_support_type_tv_spk_out");
            FSLogger.InfoC("speakerConfig: %d1", speakerConfig);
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

        /// <summary>
        /// Gives every SoundMode member a UI type, which is why ElementBySoundMode's fallback only
        /// handles values outside the enum.
        /// </summary>
        private void InitializeSoundUiData()
        {
            soundUiData.Add(SoundMode.Standard, ResourceSoundMode.UIType.Standard);
            soundUiData.Add(SoundMode.Music, ResourceSoundMode.UIType.Music);
            soundUiData.Add(SoundMode.Movie, ResourceSoundMode.UIType.Movie);
            soundUiData.Add(SoundMode.ClearVoice, ResourceSoundMode.UIType.ClearVoice);
            soundUiData.Add(SoundMode.Optimize, ResourceSoundMode.UIType.AVAXLASQ);
            soundUiData.Add(SoundMode.Adative, ResourceSoundMode.UIType.ADAPTIVE);
            soundUiData.Add(SoundMode.Amplify, ResourceSoundMode.UIType.Amplify);
            soundUiData.Add(SoundMode.Game, ResourceSoundMode.UIType.Game);
            soundUiData.Add(SoundMode.SoundbarStandard, ResourceSoundMode.UIType.SoundBarStandard);
            soundUiData.Add(SoundMode.SoundbarDtsVirtualX, ResourceSoundMode.UIType.SoundBarDTSVirtualX);
            soundUiData.Add(SoundMode.SoundbarMusic, ResourceSoundMode.UIType.SoundBarMusic);
            soundUiData.Add(SoundMode.SoundbarSpeech, ResourceSoundMode.UIType.SoundBarSpeech);
            soundUiData.Add(SoundMode.SoundbarSport, ResourceSoundMode.UIType.SoundBarSport);
            soundUiData.Add(SoundMode.SoundbarMovie, ResourceSoundMode.UIType.SoundBarMovie);
            soundUiData.Add(SoundMode.SoundbarNight, ResourceSoundMode.UIType.SoundBarNight);
            soundUiData.Add(SoundMode.SoundbarSurround, ResourceSoundMode.UIType.SoundBarSurround);
            soundUiData.Add(SoundMode.SoundbarSmart, ResourceSoundMode.UIType.SoundBarSmart);
            soundUiData.Add(SoundMode.SoundbarGame, ResourceSoundMode.UIType.SoundBarGame);
            soundUiData.Add(SoundMode.SoundbarAdaptive, ResourceSoundMode.UIType.SoundBarAdaptive);
            soundUiData.Add(SoundMode.SoundbarBassBoost, ResourceSoundMode.UIType.SoundBarBassBoost);
            soundUiData.Add(SoundMode.SoundbarAdaptivePlus, ResourceSoundMode.UIType.SoundBarAdaptivePlus);
        }

        /// <summary>
        /// Values are compared with, and cast from and to, the soundbar and audio service mode
        /// numbers, so they must keep matching those numbers. The declaration order is not numeric
        /// order.
        /// </summary>
        private enum SoundMode : int
        {
            Standard = 1,
            Music = 2,
            Movie = 3,
            ClearVoice = 4,
            Optimize = 16,
            Adative = 18,
            Amplify = 5,
            Game = 13,
            SoundbarStandard = 100,
            SoundbarDtsVirtualX = 110,
            SoundbarMusic = 101,
            SoundbarSpeech = 102,
            SoundbarSport = 103,
            SoundbarMovie = 104,
            SoundbarNight = 105,
            SoundbarSurround = 106,
            SoundbarSmart = 107,
            SoundbarGame = 108,
            SoundbarAdaptive = 109,
            SoundbarBassBoost = 111,
            SoundbarAdaptivePlus = 112,
        }

        /// <summary>
        /// One offered mode, the element that displays it, and whether it came from the soundbar
        /// list. ToggleSoundMode compares that flag with the live soundbar state.
        /// </summary>
        private struct SoundModeData
        {
            public SoundMode soundMode;
            public Tizen.TV.Service.CoBA.BPI.Element element;
            public bool flagSoundBarMode;
        }

        /// <summary>
        /// Splits modes into the TV-speaker set and the soundbar set that the two generators filter
        /// on.
        /// </summary>
        private enum SoundType : int
        {
            Normal = 0,
            Soundbar = 1,
        }
    }
}
