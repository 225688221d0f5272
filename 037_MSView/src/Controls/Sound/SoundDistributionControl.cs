/*
 * Keeps a two-app sound mix in the multiview screen: it picks a main and a sub app from two
 * screens, turns the speaker manager's mixing mode on or off, and moves a volume split between
 * them in fixed steps. Distribution counts as active only while both mainAppId and subAppId are
 * non-empty, and mainLevel plus subLevel is 100 whenever this code sets them. PreInitialize must
 * run before Initialize, which subscribes handlers on the mode, focus, screen-list, state-machine,
 * resource-center and size-order controls. Those handlers keep the pair, the levels and the mixing
 * mode in step as screens change, and several bool flags carry facts from one event to a later
 * one. The main level is saved to UI storage, reused on the next invocation, and reported through
 * events, TTS and KPI.
 */
using MSView.Models.VirtualScreeen.VSInfo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MSView.Common;
using MSView.Controls.KPI;
using MSView.Controls.Layout;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.VirtualScreeen;
using MSView.TextResource;
using MSView.Controls.Voice;
using MSView.Controls.VirtualScreen;
using MSView.Models.MVLayout;
using NUI = Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Multimedia;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application;
using MSView.Controls.Common;
using MSView.Controls.StateChange;


namespace MSView.Controls.Sound
{
    /// <summary>
    /// Other classes reach the single instance through Singleton&lt;SoundDistributionControl&gt;,
    /// the same way this class reaches every collaborator.
    /// </summary>
    public class SoundDistributionControl : Singleton<SoundDistributionControl>
    {
        /// <summary>
        /// Stays null until PreInitialize runs. Initialize, Terminate, IsMixingMode and every
        /// balance call dereference it, so PreInitialize has to come first.
        /// </summary>
        private SpeakerManager spkMng = null;
        /// <summary>
        /// Only OnChangeFocus writes this, and only while distribution is active. OnScreenCntChange
        /// passes it back through OnChangeFocus.
        /// </summary>
        private MVScreenPosition prevScreen = MVScreenPosition.POSITION_INVALID;
        /// <summary>
        /// Written by OnChangeMode on every mode change and by OnChangeFocus while active. It is
        /// used as the focused screen when choosing the partner screen, the main app and the screen
        /// that needs updating.
        /// </summary>
        private MVScreenPosition currentScreen = MVScreenPosition.POSITION_INVALID;
        /// <summary>
        /// Set on each mode change. SetSoundDistributionZonePositionList reads its screen count, so
        /// at least one mode change must arrive before a focus-on event.
        /// </summary>
        private MVState currentMVState = null;
		/// <summary>
		/// Holds the top app id of the main screen. Initialize sets it to empty, and the later
		/// .Equals calls on it depend on that. Empty means distribution is off.
		/// </summary>
		private string mainAppId;
		/// <summary>
		/// Holds the top app id of the partner screen and follows the same rules as mainAppId.
		/// SwapDistributionResource exchanges the two ids.
		/// </summary>
		private string subAppId;

        /// <summary>
        /// Set by OnSwitchScreen and by a PostCondition in OnChangeStatus. It is used and cleared
        /// when OnScreenCntChange reports the focused screen, and InitSoundDistributionValue also
        /// clears it.
        /// </summary>
        private bool needToUpdate = false;
        /// <summary>
        /// While set, a missing main or sub app does not reset distribution in OnScreenCntChange,
        /// and UpdateMixingMode does nothing. It is cleared on PostCondition completion, after the
        /// switch is handled, and in Terminate.
        /// </summary>
        private bool isScreenSwitchCase = false;
        /// <summary>
        /// Set by OnRemoveScreen so that the next OnScreenCntChange returns early, right after its
        /// dual-sound check, and clears it.
        /// </summary>
        private bool isRemoveScreenCase = false;
        /// <summary>
        /// Set by OnOrderChangeComplete. The next PostCondition completion re-checks the mixing
        /// mode for currentScreen and then clears it.
        /// </summary>
        private bool isScreenSizeChangedCase = false;

        /// <summary>
        /// Composition snapshot sent with the sound-distribution KPI. It is refreshed each time the
        /// balance is applied and after state changes that touched the pair.
        /// </summary>
        private string appCompositionForKPI = string.Empty;

        // pre-info
        private Layout.SoundDistributionInfo soundDistributionInfo = null;

        /// <summary>
        /// Main app's share in percent. Every step keeps subLevel equal to 100 minus this value.
        /// </summary>
        private int mainLevel;
        private int subLevel;

        /// <summary>
        /// The split runs in steps of GAB inside MIN..MAX. Starting from the default 70/30, one Up
        /// gives 80/20, a second gives 90/10, and a third leaves 90/10 and only re-raises the level
        /// event.
        /// </summary>
        public static readonly int SOUND_DISTRIBUTION_LEVEL_TOTAL = 100;
        public static readonly int SOUND_DISTRIBUTION_LEVEL_MAX = 90;
        public static readonly int SOUND_DISTRIBUTION_LEVEL_MIN = 10;
        public static readonly int SOUND_DISTRIBUTION_LEVEL_GAB = 10;
        public static readonly int SOUND_DISTRIBUTION_LEVEL_MAIN_DEFAULT = 70;

        /// <summary>
        /// Carries a map from screen position to level for the main and sub screens.
        /// </summary>
        public delegate void DelegateOnChangeSoundDistributionLevel(SoundDistributionLevelInfo sdlevelinfo);

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nobody is subscribed.
        /// </summary>
        public event DelegateOnChangeSoundDistributionLevel OnChangeSoundDistributionLevel = (sdlevelinfo) => { };

        public delegate void DelegateOnChangeSoundDistributionMode(bool isOn);

        public event DelegateOnChangeSoundDistributionMode OnChangeSoundDistributionMode = (isOn) => { };

        /// <summary>
        /// Raised on every focus change of the selection list, with the focused screen and the map
        /// of screens that can be offered.
        /// </summary>
        public delegate void DelegateOnFocusSoundDistributionMode(bool focus, MVScreenPosition currenPosition, SoundDistributionInfo soundDistributionInfo);

        public event DelegateOnFocusSoundDistributionMode OnFocusSoundDistributionMode = (focus, currenPosition, soundDistributionInfo) => { };

        /// <summary>
        /// NUI.Timer interval in milliseconds: 15 seconds with no Up or Down key confirms the
        /// current split and leaves the adjustment view.
        /// </summary>
        private const int TIMER_DURATION = 15000;

        /// <summary>
        /// Created on first use and then reused. Only Terminate disposes it.
        /// </summary>
        private NUI.Timer SoundDistributionTimer = null;
        /// <summary>
        /// Maps a selection index to a screen position, built by inverting
        /// soundDistributionInfo.SDMap. Because the list builder stores (int)position as the value,
        /// index and position number are the same.
        /// </summary>
        private Dictionary<int, MVScreenPosition> SDSelectedMap = new Dictionary<int, MVScreenPosition>();
        
        /// <summary>
        /// Set when the requested pair is the active pair seen from the other side, that is, the
        /// focused screen holds subAppId. Up and Down then move the sub share instead of the main
        /// share.
        /// </summary>
        private bool isReverseSoundDistribution = false;

        /// <summary>
        /// Calling it again does nothing once the speaker manager has been fetched.
        /// </summary>
        public void PreInitialize()
        {
            FSLogger.Info("PreInitialize");
            if (spkMng == null)
            {
                spkMng = Singleton<SpeakerManager>.GetInstance();
            }
        }

        /// <summary>
        /// Resets levels from storage before any handler is attached. At this point mainAppId is
        /// still null, so the reset sends no KPI and does not touch the mixing mode. Always returns
        /// true.
        /// </summary>
        public bool Initialize()
        {
            FSLogger.Info("Initialize");
            soundDistributionInfo = new Layout.SoundDistributionInfo();

            InitSoundDistributionValue();

            Singleton<ModeControl>.GetInstance().OnChangeMode += OnChangeMode;

            Singleton<FocusControl>.GetInstance().OnSoundDistributionChangeFocus += this.OnChangeFocus;

            spkMng.OnMultiviewSpeakerChanged += this.OnMultiviewSpeakerChanged;

            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += this.OnScreenCntChange;

            Singleton<StateMachineControl>.GetInstance().OnChangeStatus += this.OnChangeStatus;

            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus += this.OnStatusCompleted;

            Singleton<ResourceCenterControl>.GetInstance().OnSwitchScreen += this.OnSwitchScreen;
            Singleton<ResourceCenterControl>.GetInstance().OnRemoveScreen += this.OnRemoveScreen;
            Singleton<ResourceCenterControl>.GetInstance().OnChangeRscAudioFocus += this.OnChangeAudioFocus;

            Singleton<ScreenSizeOrderControl>.GetInstance().OnScreenSizeOrderChangeComplete += this.OnOrderChangeComplete;

            return true;
        }

        /// <summary>
        /// Switches mixing off while the handlers are still attached, then releases the timer and
        /// the volume keys, then detaches every handler that Initialize attached.
        /// soundDistributionInfo is null afterwards, so the focus-change entry point needs
        /// Initialize again.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");
			// Runs only when a pair exists, so an idle shutdown does not send a KPI or call the
			// speaker manager.
			if (!string.IsNullOrEmpty(mainAppId) || !string.IsNullOrEmpty(subAppId))
            {
                InitSoundDistributionValue();
                SetMultiviewMixingMode(false);
            }

            if (SoundDistributionTimer != null) {
                SoundDistributionTimer.Stop();
                SoundDistributionTimer.Dispose();
                SoundDistributionTimer = null;
            }

            soundDistributionInfo = null;
            isScreenSwitchCase = false;

            UnGrabVolumeKey();
            
            Singleton<ModeControl>.GetInstance().OnChangeMode -= OnChangeMode;

            Singleton<FocusControl>.GetInstance().OnSoundDistributionChangeFocus -= this.OnChangeFocus;

            spkMng.OnMultiviewSpeakerChanged -= this.OnMultiviewSpeakerChanged;

            Singleton<ScreenListManager>.GetInstance().OnScreenCountChange -= this.OnScreenCntChange;

            Singleton<StateMachineControl>.GetInstance().OnChangeStatus -= this.OnChangeStatus;

            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus -= this.OnStatusCompleted;

            Singleton<ResourceCenterControl>.GetInstance().OnSwitchScreen -= this.OnSwitchScreen;
            Singleton<ResourceCenterControl>.GetInstance().OnRemoveScreen -= this.OnRemoveScreen;
            Singleton<ResourceCenterControl>.GetInstance().OnChangeRscAudioFocus -= this.OnChangeAudioFocus;
            Singleton<ScreenSizeOrderControl>.GetInstance().OnScreenSizeOrderChangeComplete -= this.OnOrderChangeComplete;
        }

        /// <summary>
        /// Resets to "off". When a pair exists, it sends the KPI first, while the ids can still be
        /// resolved to positions, and turns mixing off. It then clears both ids and reloads the
        /// levels from storage, so the next invocation starts from the last saved split.
        /// </summary>
        public void InitSoundDistributionValue()
        {
            FSLogger.Error("InitSoundDistributionValue");
			if (!string.IsNullOrEmpty(mainAppId) || !string.IsNullOrEmpty(subAppId))
            {
                SendChangeSoundDistributionKPI();
			    SetMultiviewMixingMode(false);
		    }

            needToUpdate = false;
            mainAppId = string.Empty;
            subAppId = string.Empty;
            // Comes from storage, or 70 when nothing valid is stored. Example: stored "60" gives
            // 60/40.
            mainLevel = GetMainLevel();
            subLevel = SOUND_DISTRIBUTION_LEVEL_TOTAL - mainLevel;
        }

        private int GetMainLevel()
        {
            int mainLevel;
            CheckIfMainLevelSaved(out mainLevel);
            return mainLevel;
        }

        /// <summary>
        /// The bool result tells OnSoundDistributionSelectedEvent whether a split was ever saved.
        /// The stored integer is returned as stored, with no range check. A missing key or
        /// non-integer text gives the default 70 and false.
        /// </summary>
        private bool CheckIfMainLevelSaved(out int level)
        {
            string str_result;
            int value;
            // The text is parsed with the invariant culture, so it round-trips with the
            // int.ToString() that SetMultiviewVolumeBalance stores.
            if ((UIDataStorage.GetUIDataFromStorage(UIDataStorage.KEY_SOUND_DISTRIBUTION_MAIN_LEVEL, out str_result, true) == UIDataStorage.ParseStatus.Success)
                && int.TryParse(str_result, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                FSLogger.Error(string.Format("GetMainLevel success {0}", value));
                level = value;
                return true;
            }
            level = SOUND_DISTRIBUTION_LEVEL_MAIN_DEFAULT;
            return false;
        }

        /// <summary>
        /// Asks the speaker manager directly, so the answer can differ from what the id fields
        /// suggest. For example, after an RCU-key PreCondition turns mixing off but keeps the ids.
        /// </summary>
        public bool IsMixingMode()
        {
            return spkMng.IsMultiviewMixingModeOn();
        }

        /// <summary>
        /// Records state and focused zone on every mode change. Leaving the adjustment view
        /// releases the volume keys and stops the confirm timer. Entering it grabs the keys, sets
        /// up the pair for the focused zone and its partner, and speaks the Up/Down hint. The leave
        /// step comes before the enter step.
        /// </summary>
        private void OnChangeMode(MVMode pre, MVMode cur, MVState curState, MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
        {
            FSLogger.Error(string.Format("pre:{0} cur:{1} state:{2} zone:{3}, soundDistributionPos:{4}, mainAppId:{5}, subAppId:{6}",
                pre, cur,
                curState,
                curZone, soundDistributionPos, mainAppId, subAppId));

            currentMVState = curState; /// update MVState
            currentScreen = curZone;

            // A change from SoundDistributionView to itself keeps the grab and the running timer.
            switch (pre)
            {
                case MVMode.SoundDistributionView:
                    switch (cur)
                    {
                        case MVMode.SoundDistributionView:
                            break;
                        default:
                            UnGrabVolumeKey();
                            StopTimer();
                            break;
                    }
                    break;
                default:
                    break;
            }

            switch (cur)
            {
                case MVMode.SoundDistributionView:
                    GrabVolumeKey();
                    OnSoundDistributionInvoked(curZone, soundDistributionPos);
                    string strVoice = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_SET_SND_SV_BY_PRESS_A_OR_B, TextResource.TextResource.Resources.COM_SID_UP, TextResource.TextResource.Resources.COM_SID_DOWN);
                    Singleton<TTSControl>.GetInstance().NotifyFirstEntered(strVoice);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Decides whether the requested pair needs a fresh setup. With mixing off, the pair is
        /// always set up. With mixing on and the same pair in the same roles, nothing changes. With
        /// the same apps in swapped roles, only the reverse flag is set. With any other pair,
        /// mixing is switched off first. A fresh setup takes the ids from the screens, turns mixing
        /// on, loads the saved split, applies it, and arms the timer when a view will be shown.
        /// </summary>
        private void OnSoundDistributionInvoked(MVScreenPosition current, MVScreenPosition soundDistributionScreen, bool needToShowView = true)
        {
            FSLogger.Error(string.Format("OnSoundDistributionInvoked current : {0}, sound distribution : {1}", current, soundDistributionScreen));

            bool result = false;
            isReverseSoundDistribution = false;

            if (!IsMixingMode())
            {
                result = true;
            }
            else 
            {
                // True unless the focused screen shows mainAppId and the partner shows subAppId,
                // which is the case where the pair already matches.
                if(!GetZoneTopAppId(current).Equals(mainAppId) || !GetZoneTopAppId(soundDistributionScreen).Equals(subAppId)){
                    // True unless the focused screen shows subAppId and the partner shows
                    // mainAppId. Example: A is main on screen 1 and B is sub on screen 2. Invoking
                    // from screen 2 toward screen 1 sets the reverse flag.
                    if( !GetZoneTopAppId(current).Equals(subAppId) || !GetZoneTopAppId(soundDistributionScreen).Equals(mainAppId)){
                        result = true;
                        // Talks to Audio directly and treats any non-zero return as failure. On
                        // failure the old pair, levels and mixing mode stay as they were.
                        if (Audio.SoundManagerSetMultiviewMixingMode(false) != 0)
                        {
                            FSLogger.Error("Fail to set multiview mixing mode");
                            return;
                        }
                    }
                    else
                    {
                        isReverseSoundDistribution = true;
                    }
                }
            }

            if (result)
            {
                // Reads the currentScreen field. OnChangeMode has just set it to curZone, and the
                // selection path passes this same field as current.
                mainAppId = GetZoneTopAppId(currentScreen);
                subAppId = GetZoneTopAppId(soundDistributionScreen);

                // Turns mixing on before the balance is applied. SetMultiviewMixingMode refuses
                // when either new id has no valid screen.
                SetMultiviewMixingMode(true);

                mainLevel = GetMainLevel();
                subLevel = SOUND_DISTRIBUTION_LEVEL_TOTAL - mainLevel;

                // Applying the balance also saves mainLevel, refreshes the KPI composition and
                // raises the level event.
                SetMultiviewVolumeBalance();
                if (needToShowView)
                {
                    StartTimer();
                }
            }
        }

        /// <summary>
        /// Only marks the switch. The actual handling happens in the later OnScreenCntChange for
        /// the focused screen and in the PostCondition completion.
        /// </summary>
        private void OnSwitchScreen(MVScreenPosition source, MVScreenPosition destination)
        {
            if (string.IsNullOrEmpty(mainAppId) || string.IsNullOrEmpty(subAppId))
            {
                FSLogger.Error("SoundDistribution off status. Do nothing.");
                return;
            }

            FSLogger.Error(string.Format("OnSwitchSoundDistributionZone source:{0}, destination:{1}", source, destination));
            
            needToUpdate = true;
            isScreenSwitchCase = true;
        }

        // Dolby or basic may not support multi instance.
        public bool IsDualSoundAvailable()
        {
            // Collects the ids from the Dolby list that are currently the top app of some screen.
            // The query is lazy, so it runs once for the log loop and again for Count().
            var dolbyAppList = from appId in MVConfig.SupportDolbySoundAppIdList
                               where Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(appId) != MVScreenPosition.POSITION_INVALID
                               select appId;
            foreach (var item in dolbyAppList.OrEmptyIfNull())
            {
                FSLogger.Error("DolbyTopAppList item : " + item);
            }
            // Two or more such apps on screen at once means a dual-sound mix is not offered.
            if (dolbyAppList != null && dolbyAppList.Count() > 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// While distribution is active, a valid speaker change that ends with dual speakers
        /// enabled cancels the mix. A zone id of -1 is ignored.
        /// </summary>
        private void OnMultiviewSpeakerChanged(object sender, MultiviewSpeakerSelectionChangedEventArgs e, MVScreenPosition changedZone)
        {
            if (string.IsNullOrEmpty(mainAppId) || string.IsNullOrEmpty(subAppId))
            {
                FSLogger.Error("SoundDistribution off status. Do nothing.");
                return;
            }

            if (e.Zoneid == -1)
            {
                FSLogger.Error(string.Format("ZoneId[{0}] is invalid", e.Zoneid));
                return;
            }

            FSLogger.Error(string.Format("m_OnMultiviewSpeakerChanged zone:{0}, {1}", Singleton<ScreenManager>.GetInstance().GetScreenPositionByRscID(e.Zoneid), e.Route.ToString()));

            if (Singleton<SpeakerManager>.GetInstance().IsDualSpeakerEnabled())
            {
                FSLogger.Error("Both speakers are different");
                InitSoundDistributionValue();
            }
        }

        /// <summary>
        /// Grabs both volume keys in TOP_EXCLUSIVE mode on the NUI window while the adjustment view
        /// is shown. UnGrabVolumeKey lists the same keys and modes, so the two calls stay paired.
        /// </summary>
        private void GrabVolumeKey()
        {
            FSLogger.Error("Grab Volume Key with Exclusive");
            var keyList = new List<KeyValuePair<string, TVKeyGrabModes>>();
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86AudioRaiseVolume", TVKeyGrabModes.TOP_EXCLUSIVE));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86AudioLowerVolume", TVKeyGrabModes.TOP_EXCLUSIVE));
            TVWindow.GrabKeyList(NUI.Window.Instance, keyList);
        }

        private void UnGrabVolumeKey()
        {
            FSLogger.Error("UnGrab Volume Key with Exclusive");
            var keyList = new List<KeyValuePair<string, TVKeyGrabModes>>();
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86AudioRaiseVolume", TVKeyGrabModes.TOP_EXCLUSIVE));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86AudioLowerVolume", TVKeyGrabModes.TOP_EXCLUSIVE));
            TVWindow.UnGrabKeyList(NUI.Window.Instance, keyList);
        }

        /// <summary>
        /// Exit stops the timer and requests multiview exit. Back and Return confirm at once, as
        /// the timer would. Volume and arrow keys restart the timer and move the split one step,
        /// then speak the share of the focused side. Any other key name is ignored.
        /// </summary>
        public void SetSoundDistributionKeyEvent(string pressedName)
        {
            FSLogger.Error("SetSoundDestributionKeyEvent [" + pressedName + "]");
            switch (pressedName)
            {
                case "XF86Exit":
                    StopTimer();
                    Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.RETURN_KEY);
                    break;
                case "XF86Back":
                case "Return":
                    StopTimer();
                    SetSoundDistributionValue();
                    break;
                case "XF86AudioRaiseVolume":
                case "Up":
                    StartTimer();
                    // In reverse mode the focused screen holds the sub app, so Up lowers the main
                    // share and the sub share is spoken. Example: 70/30 becomes 60/40 and "40" is
                    // spoken.
                    if(isReverseSoundDistribution){
                        MainPositionDecrease();
                        Singleton<TTSControl>.GetInstance().NotifySoundDistributionEvent(subLevel, false);
                    }else{
                        MainPositionIncrease();
                        Singleton<TTSControl>.GetInstance().NotifySoundDistributionEvent(mainLevel, false);
                    }
                    break;
                case "XF86AudioLowerVolume":
                case "Down":
                    StartTimer();
                    if(isReverseSoundDistribution){
                        MainPositionIncrease();
                        Singleton<TTSControl>.GetInstance().NotifySoundDistributionEvent(subLevel, false);
                    }else{
                        MainPositionDecrease();
                        Singleton<TTSControl>.GetInstance().NotifySoundDistributionEvent(mainLevel, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts from the balance the speaker manager reports for the main screen, not from the
        /// cached mainLevel. At or above 90 it changes nothing and re-raises the level event.
        /// Otherwise it adds 10. Example: reported 80 gives 90/10.
        /// </summary>
        public void MainPositionIncrease()
        {
            MVScreenPosition position = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);

            var level = GetMultiviewVolumeBalance(position);
            if (level >= SOUND_DISTRIBUTION_LEVEL_MAX)
            {
                OnChangeSoundDistributionLevel(GetSoundDistributionLevelInfo());
                return;
            }
            else
            {
                mainLevel = level + SOUND_DISTRIBUTION_LEVEL_GAB;
                subLevel = SOUND_DISTRIBUTION_LEVEL_TOTAL - mainLevel;
                //API Control.  call action to change distribution
                SetMultiviewVolumeBalance();
            }
        }

        /// <summary>
        /// Mirror of MainPositionIncrease. At or below 10 it only re-raises the level event.
        /// Otherwise it subtracts 10. Example: reported 30 gives 20/80.
        /// </summary>
        public void MainPositionDecrease()
        {
            MVScreenPosition position = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);

            var level = GetMultiviewVolumeBalance(position);
            if (level <= SOUND_DISTRIBUTION_LEVEL_MIN)
            {
                OnChangeSoundDistributionLevel(GetSoundDistributionLevelInfo());
                return;
            }
            else
            {
                mainLevel = level - SOUND_DISTRIBUTION_LEVEL_GAB;
                subLevel = SOUND_DISTRIBUTION_LEVEL_TOTAL - mainLevel;
                //API Control.  call action to change distribution
                SetMultiviewVolumeBalance();
            }
        }

        /// <summary>
        /// Resolves both ids to their current screens. The two must resolve to different positions,
        /// because Dictionary.Add throws on a repeated key.
        /// </summary>
        private SoundDistributionLevelInfo GetSoundDistributionLevelInfo()
        {
            FSLogger.Error("GetSoundDistributionLevelInfo");
            MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);
            MVScreenPosition subPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(subAppId);
            SoundDistributionLevelInfo sdLevelInfo = new SoundDistributionLevelInfo();
            sdLevelInfo.SDLevelMap.Add(mainPosition, mainLevel);
            sdLevelInfo.SDLevelMap.Add(subPosition, subLevel);
            return sdLevelInfo;
        }

        /// <summary>
        /// Pushes both shares to their current screens, saves mainLevel so the next invocation or
        /// selection reuses it, refreshes the KPI composition, and notifies listeners with the new
        /// map.
        /// </summary>
        private void SetMultiviewVolumeBalance()
        {
            FSLogger.Error("SetMultiviewVolumeBalance");
            MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);
            MVScreenPosition subPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(subAppId);

            bool result;
            result = SetMultiviewVolumeBalance(mainLevel, mainPosition);
            result = SetMultiviewVolumeBalance(subLevel, subPosition);

            UIDataStorage.SaveUIDataToStorage(UIDataStorage.KEY_SOUND_DISTRIBUTION_MAIN_LEVEL, mainLevel.ToString());

            UpdateAppComposition();

            OnChangeSoundDistributionLevel(GetSoundDistributionLevelInfo());

        }

        private bool SetMultiviewVolumeBalance(int rate, MVScreenPosition zone)
        {
            FSLogger.Error(string.Format("SetMultiviewVolumeBalance zone[{0}] rate [{1}]", zone, rate));
            return spkMng.SetMultiviewVolumeBalance(rate, zone);
        }

        private void UpdateAppComposition()
        {
            appCompositionForKPI = Singleton<ScreenListManager>.GetInstance().GetCurrentComposition();
        }

        /// <summary>
        /// Reacts to a screen's app count changing. It skips the initial 0-to-0 report, replays
        /// focus when one app is added on the focused screen, and cancels the mix when dual sound
        /// is not available. A pending removal is swallowed. Otherwise the mix is reset if an app
        /// has left its screen, the balance is reapplied for the pair's screens, and a pending
        /// switch is resolved for the focused screen.
        /// </summary>
        private void OnScreenCntChange(MVScreenPosition pos, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            if (preCount == 0 && curCount == 0)
            {
                FSLogger.Error("Initial Value - SKIP");
                return;
            }
            else if( curCount - preCount == 1 && pos == currentScreen){
                FSLogger.Error("call on change focus when screen count change.");
                OnChangeFocus(prevScreen, currentScreen); // need to update focus
            }

            FSLogger.Error(string.Format("MVScreenPosition:{0}, pre:{1}, cur:{2}, preTop:{3}, curTop:{4}", pos, preCount, curCount, preTopApp?.AppID, curTopApp?.AppID));
            FSLogger.Error(string.Format("currentZonePosition:{0}, needToUpdate:{1}, mainAppId:{2}, subAppId:{3}", currentScreen, needToUpdate, mainAppId, subAppId));
            if (!IsDualSoundAvailable())
            {
                FSLogger.Error("Dual Sound is not available.");
                // Both ids are non-null here because Initialize already ran
                // InitSoundDistributionValue.
                if (!mainAppId.Equals(string.Empty) || !subAppId.Equals(string.Empty))
                {
                    InitSoundDistributionValue();
                    Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_SOUND_SETTINGS_HAVE_BEEN_RESET);
                }
                // Dual-speaker output is disconnected separately from the id reset. Each of the
                // two resets shows its own toast.
                if (Singleton<SpeakerManager>.GetInstance().IsDualSpeakerEnabled())
                {
                    Singleton<SpeakerManager>.GetInstance().DisconnectMultiviewBtSubAudio();
                    Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_SOUND_SETTINGS_HAVE_BEEN_RESET);
                }
            }

            // The dual-sound check above still runs for a removal. Only the rest of the handling
            // is skipped, and only for this one event.
            if( isRemoveScreenCase )
            {
                FSLogger.Error("This is the event of remove case. Ignore this event.");
                isRemoveScreenCase = false;
                return;
            }
            
            ///Sometimes, MV Status will be update after init value ((3 screen to 1screen at sound distribution).
            /// when this case, if the distribution screen is empty, then need to init focus values.
            if (!isScreenSwitchCase && (Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId).Equals(MVScreenPosition.POSITION_INVALID) || Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(subAppId).Equals(MVScreenPosition.POSITION_INVALID)))
            {
                FSLogger.Error(string.Format("GetTopAppZonePosition main:{0}, sub:{1}"
                    , Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId)
                    , Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(subAppId)));
                InitSoundDistributionValue();
            }
            
            if (string.IsNullOrEmpty(mainAppId) || string.IsNullOrEmpty(subAppId))
            {
                FSLogger.Error("SoundDistribution off status. Do nothing.");
                return;
            }

            // Applies only when pos currently shows the main or sub app.
            UpdateMultiviewVolumeBalance(pos);

            if (pos == currentScreen && needToUpdate)
            {
                // Acts only when the screen has content and the Depth of its top app equals 24.
                // Otherwise both flags stay set for a later event.
                if (curCount > 0 && curTopApp?.Depth == 24)
                {
                    string topAppId = curTopApp?.AppID;
                    if (!string.IsNullOrEmpty(topAppId))
                    {
                        // The main app kept or regained the focused screen: audio focus and mixing
                        // follow its current position.
                        if (topAppId.Equals(mainAppId))
                        {
                            MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);
                            Singleton<ResourceCenterControl>.GetInstance().ChangeAudioFocus(mainPosition);
                            SetMultiviewMixingMode(true);
                        }
                        else if (topAppId.Equals(subAppId))
                        {
                            // The sub app is now on the focused screen, so the roles swap and the
                            // focused app becomes main. Example: A main 70 and B sub 30 become B
                            // main 30 and A sub 70, so each app keeps its share.
                            SwapDistributionResource();
                            MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);
                            Singleton<ResourceCenterControl>.GetInstance().ChangeAudioFocus(mainPosition);
                            SetMultiviewMixingMode(true);
                        }
                        else if (IsMixingMode())
                        {
                            SendChangeSoundDistributionKPI();
                            SetMultiviewMixingMode(false);
                        }
                    }
                    needToUpdate = false;
                    isScreenSwitchCase = false;
                }
            }
        }

        /// <summary>
        /// Reapplies the split only when zoneType hosts one of the pair. Other screens changing
        /// leave the balance alone.
        /// </summary>
        private void UpdateMultiviewVolumeBalance(MVScreenPosition zoneType)
        {
            MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);
            MVScreenPosition subPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(subAppId);

            if (zoneType.Equals(mainPosition) || zoneType.Equals(subPosition))
            {
                SetMultiviewVolumeBalance();
            }
        }

        /// <summary>
        /// Swaps the ids and the levels together, which keeps each app's share and keeps the sum at
        /// 100.
        /// </summary>
        private void SwapDistributionResource()
        {
            string tempAppId = mainAppId;
            mainAppId = subAppId;
            subAppId = tempAppId;

            int tempLevel = mainLevel;
            mainLevel = subLevel;
            subLevel = tempLevel;
        }

        /// <summary>
        /// Handles only RESPONSE_REQUEST changes while distribution is active. On a PostCondition
        /// that changes the screen type, or while a device screen is being added, it resets when
        /// either app lost its screen. Otherwise it sets needToUpdate so the next count change on
        /// the focused screen settles audio focus and mixing.
        /// </summary>
        private void OnChangeStatus(MVState pre, MVState cur, Status status, RequestInfo info)
        {
            if (string.IsNullOrEmpty(mainAppId) || string.IsNullOrEmpty(subAppId))
            {
                FSLogger.Error("SoundDistribution off status. Do nothing.");
                return;

            }
            FSLogger.Error("[m_OnChangeStatus] START " + pre.Name.ToString() + ", " + cur.Name.ToString() + ", " + status.ToString());
            if (info.Reason != RequestReason.RESPONSE_REQUEST)
            {
                return;
            }
            switch (status)
            {
                case Status.PostCondition:
                    if (pre.GetScreenType() != cur.GetScreenType() || Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen != MVScreenPosition.POSITION_NONE)
                    {
                        // While maintain, windows size change is not happend and its zone index is changed.
                        // Do not turn off mixing mode. Mixing mode status will be changed on state complete by window size.
                        MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);
                        MVScreenPosition subPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(subAppId);

                        if (mainPosition == MVScreenPosition.POSITION_INVALID || subPosition == MVScreenPosition.POSITION_INVALID)
                        {
                            FSLogger.Error(string.Format("GetTopAppZonePosition main:{0}, sub:{1}", mainPosition, subPosition));
                            InitSoundDistributionValue();
                        }
                        else
                        {
                            needToUpdate = true;
                        }
                    }
                    break;
                default:
                    break;
            }
            FSLogger.Error("[m_OnChangeStatus] END " + pre.Name.ToString() + ", " + cur.Name.ToString() + ", " + status.ToString());
        }

        private void OnStatusCompleted(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            FSLogger.Error("OnStatusCompleted");
            // The reason is read from the state machine's current request, not from the
            // requestInfo argument.
            RequestReason reqReason = Singleton<StateMachineControl>.GetInstance().GetRequestInfo().Reason;

            switch (status)
            {
                // For an RCU-key PreCondition, mixing is turned off with a KPI but the ids stay,
                // so the pair can be picked up again.
                case Status.PreCondition:
                    // For multiview off to return case.
                    // @SEE AppManager.OnChangeMVState
                    if (reqReason == RequestReason.RCU_KEY)
                    {
                        if (Singleton<SpeakerManager>.GetInstance().IsMultiviewMixingModeOn())
                        {
                            SendChangeSoundDistributionKPI();
                            SetMultiviewMixingMode(false);
                        }
                    }
                    break;
                case Status.PostCondition:
                    // The composition is refreshed only when a switch or status update touched the
                    // pair.
                    if (needToUpdate || isScreenSwitchCase)
                    {
                        UpdateAppComposition();
                    }
                    // Cleared before UpdateMixingMode runs, because that method does nothing while
                    // a switch is marked.
                    isScreenSwitchCase = false;
                    if (isScreenSizeChangedCase)
                    {
                        UpdateMixingMode(currentScreen);
                        isScreenSizeChangedCase = false;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only marks the change. The next PostCondition completion applies it.
        /// </summary>
        private void OnOrderChangeComplete()
        {
            FSLogger.Error("OnOrderChangeComplete");
            isScreenSizeChangedCase = true;
        }

        /// <summary>
        /// Turns mixing back on and reapplies the split when mixing is off but the screen's top app
        /// belongs to the pair. It never turns mixing off, and it does nothing while off, during a
        /// switch, or for an empty screen.
        /// </summary>
        private void UpdateMixingMode(MVScreenPosition screen)
        {
            if (string.IsNullOrEmpty(mainAppId) || string.IsNullOrEmpty(subAppId))
            {
                FSLogger.Error("SoundDistribution off status. Do nothing.");
                return;

            }

            if(isScreenSwitchCase)
            {
                FSLogger.Error("Screen Switch is running. Do nothing");
                return;
            }
            VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(screen);
            if (topInfo == null)
            {
                return;
            }
            string topAppID = topInfo.CurTopApp.AppID;
            if (string.IsNullOrEmpty(topAppID))
            {
                return;
            }
            FSLogger.Error("topAppID:" + topAppID);

            if (!IsMixingMode() && (topAppID == mainAppId || topAppID == subAppId))
            {
                SetMultiviewMixingMode(true);
                SetMultiviewVolumeBalance();
            }
        }

        /// <summary>
        /// An audio-focus move can bring a paired app back into focus, so it runs the same re-check
        /// as a size-order change.
        /// </summary>
        private void OnChangeAudioFocus(MVScreenPosition audioFocusZone)
        {
            FSLogger.Error(string.Format("OnChangeAudioFocus {0}", audioFocusZone));
            UpdateMixingMode(audioFocusZone);
        }

        /// <summary>
        /// Records focus only while distribution is active. Mode changes update currentScreen in
        /// the other states.
        /// </summary>
        internal void OnChangeFocus(MVScreenPosition preFocus, MVScreenPosition curFocus)
        {
            if (string.IsNullOrEmpty(mainAppId) || string.IsNullOrEmpty(subAppId))
            {
                FSLogger.Error("SoundDistribution off status. Do nothing.");
                return;

            }

            FSLogger.Error(string.Format("pre:{0}, cur:{1}, mainAppId:{2}, subAppId:{3}", preFocus, curFocus, mainAppId, subAppId));
            prevScreen = preFocus;
            currentScreen = curFocus;
        }

        /// <summary>
        /// The timer and its Tick handler are created once and reused, so repeated key presses do
        /// not add extra handlers.
        /// </summary>
        private void StartTimer()
        {
            FSLogger.Error("StartTimer!!");

            if (SoundDistributionTimer == null)
            {
                SoundDistributionTimer = new NUI.Timer(TIMER_DURATION);
                SoundDistributionTimer.Tick += OnTimer;
            }

            SoundDistributionTimer.Start();
        }

        private void StopTimer()
        {
            FSLogger.Error("StopTimer!!");

            if (SoundDistributionTimer != null)
            {
                SoundDistributionTimer.Stop();
            }
        }

        /// <summary>
        /// Returning false ends the tick, so the confirm runs once for each start.
        /// </summary>
        private bool OnTimer(object source, NUI.Timer.TickEventArgs e)
        {
            FSLogger.Error("OnTime!!");
            SetSoundDistributionValue();
            return false;
        }

        /// <summary>
        /// Confirms the split: speaks the main share reported by the speaker manager as the final
        /// value, then requests Viewing. That mode change releases the keys and stops the timer
        /// through OnChangeMode.
        /// </summary>
        private void SetSoundDistributionValue()
        {
            FSLogger.Error("SetSoundDistributionValue!!");
            MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);

            int level = 0;
            level = GetMultiviewVolumeBalance(mainPosition);

            Singleton<TTSControl>.GetInstance().NotifySoundDistributionEvent( level , true);
            Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing);
        }

        /// <summary>
        /// Reports the split ordered by screen position, lower position first. Example: main on
        /// position 3 at 70 and sub on position 1 at 30 give "1:30, 3:70". The ids must still be
        /// set, so InitSoundDistributionValue calls this before clearing them.
        /// </summary>
        public void SendChangeSoundDistributionKPI()
        {
            MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);
            MVScreenPosition subPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(subAppId);
            FSLogger.Error("SendChangeSoundDistributionKPI!!");

            string sdEntry = "";
            if (mainPosition > subPosition)
            {
                sdEntry = string.Format("{0}:{1}, {2}:{3}", (int)subPosition, subLevel, (int)mainPosition, mainLevel);
            }
            else
            {
                sdEntry = string.Format("{0}:{1}, {2}:{3}", (int)mainPosition, mainLevel, (int)subPosition, subLevel);
            }

            KPIManager.API.SendKPISoundDistribution(sdEntry, appCompositionForKPI);
        }

        /// <summary>
        /// Each call queries the speaker manager. This class keeps no cached copy of the reported
        /// balance.
        /// </summary>
        private int GetMultiviewVolumeBalance(MVScreenPosition zone)
        {
            int result = spkMng.GetMultiviewVolumeBalance(zone);
            FSLogger.Error(string.Format("GetMultiviewVolumeBalance zone[{0}] rate [{1}]", zone, result));
            return spkMng.GetMultiviewVolumeBalance(zone);
        }

        /// <summary>
        /// Raises the mode event before anything else, so listeners see the request even when
        /// turning on fails. Turning on needs both ids on valid screens and passes the main and sub
        /// positions in that order. Turning off passes no zones.
        /// </summary>
        public bool SetMultiviewMixingMode(bool isOn, MVScreenPosition zone1 = MVScreenPosition.POSITION_INVALID, MVScreenPosition zone2 = MVScreenPosition.POSITION_INVALID)
        {
            FSLogger.Error(string.Format("SetMixingMode : {0}", isOn));

            OnChangeSoundDistributionMode(isOn);

            if (isOn)
            {
                MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);
                MVScreenPosition subPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(subAppId);

                if (mainPosition == MVScreenPosition.POSITION_INVALID || subPosition == MVScreenPosition.POSITION_INVALID)
                {
                    FSLogger.Error(string.Format("Can not turn on mixing mode. mainPos:{0}, subPos:{1}.", mainPosition, subPosition));
                    return false;
                }
                return spkMng.SetMultiviewMixingMode(isOn, mainPosition, subPosition);
            }
            else
            {
                return spkMng.SetMultiviewMixingMode(isOn);
            }
        }

        /// <summary>
        /// Returns the partner screen of the given one within the active pair, or POSITION_INVALID
        /// when the zone is in neither role or distribution is off.
        /// </summary>
        public MVScreenPosition GetSoundDistributionPosition(MVScreenPosition currentZonePosition)
        {
            FSLogger.Error(string.Format("GetSoundDistributionPosition currentZonePosition : {0}", currentZonePosition));
            MVScreenPosition mainPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(mainAppId);
            MVScreenPosition subPosition = Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(subAppId);

            if(currentZonePosition == mainPosition){
                return subPosition;
            } else if(currentZonePosition == subPosition){
                return mainPosition;
            } else {
                return MVScreenPosition.POSITION_INVALID;
            }
        }

        public bool IsDistributionApp(string appId)
        {
            // An empty id never matches, so empty ids left by a reset do not make every empty app
            // look paired.
            if(appId.Equals(string.Empty)){
                return false;
            } else {
                return appId.Equals(mainAppId) || appId.Equals(subAppId);
            }
        }

        /// <summary>
        /// Index -1 cancels, resets and returns to Viewing. Index 0 opens the adjustment view for
        /// the focused screen's partner. Any other index is a screen picked from the list: with a
        /// saved split it is applied at once without a view, otherwise the view opens so a first
        /// split can be chosen.
        /// </summary>
        public void OnSoundDistributionSelectedEvent(int screenIndex)
        {
            FSLogger.Info("OnSoundDistrbutionSelectedEvent : " + screenIndex);
            switch (screenIndex)
            {
                case -1:
                    {
                        InitSoundDistributionValue();
                        Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing);
                        return;
                    }
                case 0:
                    {
                        MVScreenPosition soundDistributionZonePosition = GetSoundDistributionPosition(currentScreen);
                        if (soundDistributionZonePosition == MVScreenPosition.POSITION_INVALID)
                        {
                            FSLogger.Info("SoundDistributionZonePosition is Invalid. Fail to change mode to SoundDistributionView.");
                            return;
                        }
                        Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.SoundDistributionView, null, soundDistributionZonePosition);
                        return;
                    }
                default:
                    {
                        MVScreenPosition soundDistributionZonePosition;
                        // An unknown index leaves the enum's default value in
                        // soundDistributionZonePosition.
                        SDSelectedMap.TryGetValue(screenIndex, out soundDistributionZonePosition);

                        int level;
                        if (CheckIfMainLevelSaved(out level))
                        {
                            OnSoundDistributionInvoked(currentScreen, soundDistributionZonePosition, false);
                            Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing);
                        }
                        else
                        {
                            Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.SoundDistributionView, null, soundDistributionZonePosition);
                        }
                        return;
                    }
            }
        }

        /// <summary>
        /// Rebuilds the offered screens on every focus change. Losing focus leaves SDMap empty,
        /// which also empties SDSelectedMap, so later index lookups find nothing.
        /// </summary>
        public void OnSoundDistributionFcousChangeEvent( bool focus )
        {
           FSLogger.Info("OnSoundDistrbutionFcousChangeEvent : " + focus);

            soundDistributionInfo.SDMap.Clear();
            if(focus)
            {
                SetSoundDistributionZonePositionList(soundDistributionInfo.SDMap);
            }
            SetSoundDistributionSelectedZonePosition(soundDistributionInfo.SDMap);

            // onFocus change event 
            OnFocusSoundDistributionMode( focus , currentScreen , soundDistributionInfo );
        }

        /// <summary>
        /// Inverts the map from position to index into index to position. Values in SDMap are
        /// distinct positions, so Add does not meet a repeated key.
        /// </summary>
        private void SetSoundDistributionSelectedZonePosition(Dictionary <MVScreenPosition,int> SDMap)
        {
            SDSelectedMap.Clear();
            foreach( KeyValuePair<MVScreenPosition,int> data in SDMap)
            {
                SDSelectedMap.Add( data.Value , data.Key);
            }
        }

        /// <summary>
        /// Walks positions 1 through the screen count of currentMVState and stores each usable one
        /// with its own number as the value. Example: three screens with screen 2 empty give {1:1,
        /// 3:3}.
        /// </summary>
        private void SetSoundDistributionZonePositionList(Dictionary <MVScreenPosition,int> SDMap)
        {
            FSLogger.Info("SetSoundDistributionZonePositionList");
            string appId = "";
            for( MVScreenPosition type = (MVScreenPosition)1 ; type <= (MVScreenPosition)(1 + (currentMVState.GetScreenCount() - 1)) ; type++)
            {
                appId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(type)?.CurTopApp.AppID;
                // graphic screen apps are not offered for sound distribution.
                if( Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(type) || 
                    Singleton<VirtualScreenContext>.GetInstance().GetGraphicAppList().Contains(appId) )
                {
                    //do nothing.
                }else{
                    SDMap.Add( type , (int)type );
                }
            }
        }

        /// <summary>
        /// Marks the removal for the following count change even when the app is not paired, and
        /// resets only when the removed screen's top app is main or sub. When distribution is off
        /// and the screen has no top app, both ids are empty and match, so the reset only reloads
        /// the stored levels.
        /// </summary>
        private void OnRemoveScreen(MVScreenPosition removedScreen)
        {
            string appId = GetZoneTopAppId(removedScreen);
            FSLogger.Error(string.Format("OnRemoveScreen {0} : {1}", removedScreen , appId));
            isRemoveScreenCase = true;
            if( mainAppId.Equals(appId) || subAppId.Equals(appId) )
            {
                InitSoundDistributionValue();
            }
        }

        /// <summary>
        /// Returns string.Empty when the screen has no top-app info, which the callers compare
        /// against the stored ids.
        /// </summary>
        private string GetZoneTopAppId(MVScreenPosition zone)
        {
            VSTopInfo topInfo = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(zone);
            if (topInfo != null)
            {
                return topInfo.CurTopApp.AppID;
            }
            return string.Empty;
        }
    }
}
