/*
 * Keeps one sound-banner record per multiview screen (speaker route, volume, sound distribution
 * state and whether its banner shows) and republishes it through three events. Initialize builds
 * the list in slot order and then subscribes handlers on the speaker, volume, sound distribution,
 * mode, focus, state machine and screen layout singletons. Every handler edits the shared list,
 * where the index is the screen number minus one, and then raises OnSoundBannerDataChanged or
 * OnShowChanged. Layout handlers swap or rebuild list entries so that data follows its content,
 * and CurrentScreen is renumbered by slot. Focus and mode handlers decide which banners show and
 * start a hide timer; OnJustShowChanged is raised with true and later with false.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Multimedia;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.Layout;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Controls.ScreenSwitch;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.MVLayout;
using MSView.Models.VirtualScreeen.VSInfo;
using MSView.Views.MVLayout;

namespace MSView.Controls.Sound
{
    /// <summary>
    /// A single shared instance holds the list for every subscriber. Initialize must run before any
    /// handler fires, because handlers index soundBannerDataList directly and the list is empty
    /// until then.
    /// </summary>
    internal class SoundBannerControl : Singleton<SoundBannerControl>
    {
        public delegate void DelegateOnSoundBannerDataChanged(SoundBannerData soundBannerData,
                                                             SoundBannerConstants.UpdateReason updateReason);
        /// <summary>
        /// Each event starts with an empty handler, so Invoke works with no subscribers and needs
        /// no null check.
        /// </summary>
        public event DelegateOnSoundBannerDataChanged OnSoundBannerDataChanged = (soundBannerData, updateReason)=>{};
        public delegate void DelegateOnShowChanged(MVState curMVState, SoundBannerData soundBannerData, bool isShouldShow);
        public event DelegateOnShowChanged OnShowChanged = (curMVState, soundBannerData, isShouldShow)=>{};
        public delegate void DelegateOnMoveChanged(MVScreenPosition screen, bool justShow);
        /// <summary>
        /// Raised only for screens whose entry has IsShowing set: with true when shown banners are
        /// shown again briefly, and with false when the hide timer expires.
        /// </summary>
        public event DelegateOnMoveChanged OnJustShowChanged = (screen, justShow)=>{};
        /// <summary>
        /// Set by mode changes and focus time-in/out. It is cast to and from MVLayoutFocus by its
        /// numeric value.
        /// </summary>
        private MVScreenPosition currentFocusedScreen;
        /// <summary>
        /// One entry per view. The entry for screen value n sits at index n - 1, so screen 2 is at
        /// index 1. Layout changes move whole entries between slots instead of copying their
        /// fields.
        /// </summary>
        private List<SoundBannerData> soundBannerDataList = new List<SoundBannerData>();
        private int numOfView = CommonConfig.NumOfViews;
        /// <summary>
        /// Created in InitHideTimer. The tick handler stops it, so each start produces at most one
        /// hide.
        /// </summary>
        private Timer hideTimer = null;
        /// <summary>
        /// Only stored by OnChangeMode and passed through to OnShowChanged listeners.
        /// </summary>
        private MVState curMVState = null;
        /// <summary>
        /// Selects the show rules. The setting modes listed in CheckIgnoreUpdatingShowInfoCase make
        /// the focus and mode handlers return early.
        /// </summary>
        private MVMode currentMode;

        #region Initialize & Terminate
        /// <summary>
        /// The timer and the list are created before RegisterCallback, so no handler runs against
        /// an empty list.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info("Initialize");
            InitHideTimer();
            InitSoundBannerDataList();
            RegisterCallback();
        }

        /// <summary>
        /// Only detaches handlers. The list and timer stay, and a later Initialize clears and
        /// rebuilds the list and creates a new timer.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");
            UnregisterCallback();
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnregisterCallback. Keep the two
        /// methods in step, or a handler stays attached after Terminate and runs twice after
        /// another Initialize.
        /// </summary>
        private void RegisterCallback()
        {
            VolumeInfoManager.GetInstance().OnVolumeInfoChanged += OnChangeVolumeInfoEvent;
            SpeakerManager.GetInstance().OnMultiviewSpeakerChanged += OnMultiviewSpeakerChangedEvent;
            ResourceCenterControl.GetInstance().OnSwitchScreen += OnScreenSwitched;
            SoundDistributionControl.GetInstance().OnChangeSoundDistributionMode += OnChangeSoundDistributionModeEvent;
            SoundDistributionControl.GetInstance().OnChangeSoundDistributionLevel += OnChangeSoundDistributionLevelEvent;
            ModeControl.GetInstance().OnChangeMode += OnChangeMode;
            FocusControl.GetInstance().FocusOnScreenTimein += OnFocusTimeIn;
            FocusControl.GetInstance().FocusOnScreenTimeout += OnFocusTimeOut;
            StateMachine.GetInstance().OnCompleteStatus += OnCompleteStatusEvent;
            ScreenSizeOrderControl.GetInstance().OnScreenSizeOrderScreenChanged += OnScreenSizeOrderScreenChanged;
            ScreenSizeOrderControl.GetInstance().OnScreenSizeOrderChangeComplete += OnScreenSizeOrderChangeComplete;
            ScreenSwitchControl.GetInstance().OnColumnSwitched += OnColumnSwitched;
        }

        private void UnregisterCallback()
        {
            VolumeInfoManager.GetInstance().OnVolumeInfoChanged -= OnChangeVolumeInfoEvent;
            SpeakerManager.GetInstance().OnMultiviewSpeakerChanged -= OnMultiviewSpeakerChangedEvent;
            ResourceCenterControl.GetInstance().OnSwitchScreen -= OnScreenSwitched;
            SoundDistributionControl.GetInstance().OnChangeSoundDistributionMode -= OnChangeSoundDistributionModeEvent;
            SoundDistributionControl.GetInstance().OnChangeSoundDistributionLevel -= OnChangeSoundDistributionLevelEvent;
            ModeControl.GetInstance().OnChangeMode -= OnChangeMode;
            FocusControl.GetInstance().FocusOnScreenTimein -= OnFocusTimeIn;
            FocusControl.GetInstance().FocusOnScreenTimeout -= OnFocusTimeOut;
            StateMachine.GetInstance().OnCompleteStatus -= OnCompleteStatusEvent;
            ScreenSizeOrderControl.GetInstance().OnScreenSizeOrderScreenChanged -= OnScreenSizeOrderScreenChanged;
            ScreenSizeOrderControl.GetInstance().OnScreenSizeOrderChangeComplete -= OnScreenSizeOrderChangeComplete;
            ScreenSwitchControl.GetInstance().OnColumnSwitched -= OnColumnSwitched;
        }

        private void InitSoundBannerDataList()
        {
            /**
             * 1. create view
             * 2. update its contents
             * 3. give default values to speaker, currentScreen, isSoundDistributionOn, SDL
             *
             * speaker, currentScreen is updates by speaker, screen switch callback.
             */
            FSLogger.Error("InitSoundBannerDataList");
            // Clearing first makes a repeated Initialize rebuild the list instead of appending, so
            // it keeps exactly numOfView entries.
            soundBannerDataList.Clear();

            // Positions are one-based: the entry for pos 1 goes to index 0, matching the
            // (int)screen - 1 lookups used everywhere else.
            for (int pos = 1; pos <= numOfView; ++pos)
            {
                SoundBannerData sbData = new SoundBannerData();
                sbData.CurrentScreen = (MVScreenPosition)pos;
                // Speaker and volume are read from the current route so the banner is correct
                // before any change callback arrives.
                sbData.Speaker = SpeakerManager.GetInstance().GetMultiviewSpeakerRoute((MVScreenPosition)pos);

                sbData.Volume = GetVolumeInfoByCurrentSpeakerRoute(sbData.Speaker);
                sbData.SoundDistributionLevel = string.Empty;
                sbData.IsSoundDistributionOn = false;
                sbData.IsShowing = false;

                // add screen information
                soundBannerDataList.Add(sbData);

                // Listeners get one Init notification per screen, in slot order, right after that
                // entry is added.
                UpdateSoundBannerData(sbData, SoundBannerConstants.UpdateReason.Init);
            }
        }

        private void InitHideTimer()
        {
            // The interval is 10000 ms, so banners re-shown through OnJustShowChanged(true) are
            // hidden 10 seconds after the timer starts.
            hideTimer = new Timer(10000);
            hideTimer.Tick += OnHideTimerExpired;
        }
        #endregion

        #region Sound banner instance update

        /// <summary>
        /// Reads the entry that now occupies the slot. After a swap, this reports the moved-in
        /// entry for that screen.
        /// </summary>
        private void UpdateSoundBannerData(MVScreenPosition screen, SoundBannerConstants.UpdateReason reason)
        {
            // for switch, speaker change
            FSLogger.Error($"UpdateSoundBannerData {screen}");
            OnSoundBannerDataChanged.Invoke(soundBannerDataList[(int)screen - 1], reason);
        }

        private void UpdateSoundBannerData(SoundBannerData soundBannerData, SoundBannerConstants.UpdateReason reason)
        {
            // for init, update, reorder
            FSLogger.Error("UpdateSoundBannerData " + soundBannerData.ToString());
            OnSoundBannerDataChanged.Invoke(soundBannerData, reason);
        }

        /// <summary>
        /// The flag is written to the slot entry before the event, so OnShowChanged listeners and
        /// InvokeJustShowChangedEvent both see the new value.
        /// </summary>
        private void UpdateIsShouldShowData(MVScreenPosition screen, bool isShouldShow)
        {
            FSLogger.Error($"UpdateIsShouldShowData screen: {screen}, isShouldShow: {isShouldShow}");

            soundBannerDataList[(int)screen - 1].IsShowing = isShouldShow;
            OnShowChanged.Invoke(curMVState, GetSoundBannerData(screen), isShouldShow);
        }

        /// <summary>
        /// The list indexer throws for Invalid or out-of-range positions, so callers must filter
        /// these first, as OnMultiviewSpeakerChangedEvent does for Invalid.
        /// </summary>
        private SoundBannerData GetSoundBannerData(MVScreenPosition screen)
        {
            return soundBannerDataList[(int)screen - 1];
        }
        #endregion

        #region Screen position changed events
        /**
         * Sero Screen Change Position:
         * 1 -> 2 Screen1_ToBottom {1, 2}
         * 2 -> 1 Screen2_ToTop {2, 1}
         * 2 -> 3 Screen2_ToBottom {2, 3}
         * 3 -> 2 Screen3_ToTop {3, 2}
         *
         * Sero Ark Screen Change Position:
         * 1 - 2 Screen1_ToTop {1, 2}
         * 2 - 3 Screen2_ToTop {2, 3}
         * 2 - 1 Screen2_ToBottom {2, 1}
         * 3 - 2 Screen3_ToBottom {3, 2}
         */

        private static readonly Dictionary<LayoutChangeAction, KeyValuePair<MVScreenPosition, MVScreenPosition>> SeroScreenChangePositionMap =
                new Dictionary<LayoutChangeAction, KeyValuePair<MVScreenPosition, MVScreenPosition>>()
                {
                    {LayoutChangeAction.Screen1_ToBottom, new KeyValuePair<MVScreenPosition, MVScreenPosition>(MVScreenPosition.First, MVScreenPosition.Second)},
                    {LayoutChangeAction.Screen2_ToTop, new KeyValuePair<MVScreenPosition, MVScreenPosition>(MVScreenPosition.Second, MVScreenPosition.First)},
                    {LayoutChangeAction.Screen2_ToBottom, new KeyValuePair<MVScreenPosition, MVScreenPosition>(MVScreenPosition.Second, MVScreenPosition.Third)},
                    {LayoutChangeAction.Screen3_ToTop, new KeyValuePair<MVScreenPosition, MVScreenPosition>(MVScreenPosition.Third, MVScreenPosition.Second)},
                };

        private static readonly Dictionary<LayoutChangeAction, KeyValuePair<MVScreenPosition, MVScreenPosition>> SeroArkScreenChangePositionMap =
                new Dictionary<LayoutChangeAction, KeyValuePair<MVScreenPosition, MVScreenPosition>>()
                {
                    {LayoutChangeAction.Screen1_ToTop, new KeyValuePair<MVScreenPosition, MVScreenPosition>(MVScreenPosition.First, MVScreenPosition.Second)},
                    {LayoutChangeAction.Screen2_ToTop, new KeyValuePair<MVScreenPosition, MVScreenPosition>(MVScreenPosition.Second, MVScreenPosition.Third)},
                    {LayoutChangeAction.Screen2_ToBottom, new KeyValuePair<MVScreenPosition, MVScreenPosition>(MVScreenPosition.Second, MVScreenPosition.First)},
                    {LayoutChangeAction.Screen3_ToBottom, new KeyValuePair<MVScreenPosition, MVScreenPosition>(MVScreenPosition.Third, MVScreenPosition.Second)},
                };

        /// <summary>
        /// Swaps the two slots' entries. Example: with A at First and B at Second, switching First
        /// and Second leaves B at index 0 with CurrentScreen First and IsShowing taken from A's old
        /// value, and A at index 1 with CurrentScreen Second. The show state stays with the slot;
        /// speaker, volume and distribution data move with the content.
        /// </summary>
        private void OnScreenSwitched(MVScreenPosition source, MVScreenPosition destination)
        {
            FSLogger.Error($"OnScreenSwitched source: {source}, destination: {destination}");

            // change information, change ui, update screen instance
            SoundBannerData sourceData = GetSoundBannerData(source);
            SoundBannerData destData = GetSoundBannerData(destination);

            // Both flags are read before either entry changes, because each one is written into
            // the other entry below.
            bool sourceIsShowing = sourceData.IsShowing;
            bool destIsShowing = destData.IsShowing;

            sourceData.CurrentScreen = destination;
            sourceData.IsShowing = destIsShowing;

            destData.CurrentScreen = source;
            destData.IsShowing = sourceIsShowing;

            // Both slots are written before any notification, so neither event reports a
            // half-swapped list.
            soundBannerDataList[(int)source - 1] = destData;
            soundBannerDataList[(int)destination -1] = sourceData;

            // change own screen ui
            UpdateSoundBannerData(source, SoundBannerConstants.UpdateReason.ScreenSwitch);
            UpdateSoundBannerData(destination, SoundBannerConstants.UpdateReason.ScreenSwitch);
        }

        /// <summary>
        /// Turns a layout action from the state machine into a slot swap. Actions missing from the
        /// chosen table do nothing.
        /// </summary>
        private void ScreenChangePosition(LayoutChangeAction action)
        {
            FSLogger.Error($"ScreenChangePosition action : {action}");

            // The table depends on the monitor type. For example, Screen2_ToTop swaps Second with
            // Third in the game screen table, but swaps Second with First in the other table.
            var map = CommonConfig.IsGameScreenMonitor ? SeroArkScreenChangePositionMap : SeroScreenChangePositionMap;
            KeyValuePair<MVScreenPosition, MVScreenPosition> switchValue;
            if (map.TryGetValue(action, out switchValue))
            {
                MVScreenPosition srcScreen = switchValue.Key;
                MVScreenPosition destScreen = switchValue.Value;
                // change information, change ui, update screen instance
                OnScreenSwitched(srcScreen, destScreen);
            }
        }
        #endregion

        #region Screen Size, Order Changed
        /// <summary>
        /// Swaps list entries during a size or order change but leaves CurrentScreen unchanged.
        /// ReorderByCurrentScreen renumbers the entries once OnScreenSizeOrderChangeComplete
        /// arrives.
        /// </summary>
        private void SwapSoundBannerByScreenSize(ScreenInfo source, ScreenInfo destination)
        {
            MVScreenPosition srcScreen = (MVScreenPosition)source;
            MVScreenPosition destScreen = (MVScreenPosition)destination;

            // The search is by CurrentScreen, not by index. Because CurrentScreen is not
            // renumbered until completion, each step of a multi-step reorder finds entries by
            // their original screen.
            int pos = soundBannerDataList.FindIndex((data) => data.CurrentScreen == destScreen);

            if (pos == -1)
            {
                return;
            }

            // Example: source First with the destination entry already at index 0 means the
            // entries are already in place.
            if ((int)srcScreen == pos + 1)
            {
                FSLogger.Error("no need to swap.");
                return;
            }

            // Example: source First and destination Third found at index 2. Indices 0 and 2 trade
            // entries, and their CurrentScreen fields still say First and Third.
            SoundBannerData srcData = GetSoundBannerData(srcScreen);
            soundBannerDataList[(int)srcScreen - 1] = soundBannerDataList[pos];
            soundBannerDataList[pos] = srcData;
        }

        /// <summary>
        /// Listeners are not notified here. The new order is published once, when the change
        /// completes.
        /// </summary>
        private void OnScreenSizeOrderScreenChanged(ScreenInfo source, ScreenInfo destination)
        {
            FSLogger.Error($"OnScreenSizeOrderScreenChanged source: {source} -> destination: {destination}");
            SwapSoundBannerByScreenSize(source, destination);
        }

        /// <summary>
        /// Makes CurrentScreen match list position again and sends every entry to listeners with
        /// ReOrder, in list order.
        /// </summary>
        private void ReorderByCurrentScreen()
        {
            MVScreenPosition currentScreen = MVScreenPosition.Invalid;
            foreach (SoundBannerData data in soundBannerDataList)
            {
                // Starting from Invalid and adding one per entry numbers the entries consecutively
                // in list order.
                currentScreen += 1;
                data.CurrentScreen = currentScreen;
                UpdateSoundBannerData(data, SoundBannerConstants.UpdateReason.ReOrder);
            }
        }

        private void OnScreenSizeOrderChangeComplete()
        {
            FSLogger.Error("OnScreenSizeOrderChangeComplete");
            ReorderByCurrentScreen();
        }

        /// <summary>
        /// Rebuilds the list in the given order. Example: [Second, First, Third] gives [B, A, C],
        /// and the renumbering then sets their CurrentScreen to the first, second and third values.
        /// </summary>
        private void OnColumnSwitched(List<ScreenInfo> reorderedList)
        {
            FSLogger.Error("OnColumnSwitched");
            List<SoundBannerData> newList = new List<SoundBannerData>();

            foreach (ScreenInfo info in reorderedList)
            {
                // Lookups in this loop still read the old list, so each ScreenInfo selects the
                // entry from its pre-switch slot.
                SoundBannerData data = GetSoundBannerData((MVScreenPosition)info);
                newList.Add(data);
            }

            // The new list has one entry per item of reorderedList.
            soundBannerDataList = newList;

            ReorderByCurrentScreen();
        }
        #endregion
        #region Sound banner info update
        /**
         * Sound Banner info is updated, when
         * 1. init
         * 2. screen switch, size, order changed callback.
         * 3. speaker changed callback
         * 4. volume info changed callback
         * 5. sound distribution mode changed, level callback
         */

        private bool IsDualSoundSupport(int zoneId)
        {
            // A zone id of -1 marks a model without a separate sound zone per screen.
            return zoneId != -1;
        }

        /// <summary>
        /// An unchanged route returns early, with no notification and no show recomputation.
        /// </summary>
        private void UpdateSpeaker(SoundTvOutputRoute speaker, MVScreenPosition screen)
        {
            if (GetSoundBannerData(screen).Speaker == speaker)
            {
                FSLogger.Error("UpdateSpeaker spekaer is not changed.");
                return;
            }

            GetSoundBannerData(screen).Speaker = speaker;
            // Volume is fetched again because it depends on the route just set.
            GetSoundBannerData(screen).Volume = GetVolumeInfoByCurrentSpeakerRoute(speaker);
            FSLogger.Error("UpdateSpeaker " + GetSoundBannerData(screen).ToString());

            UpdateSoundBannerData(screen, SoundBannerConstants.UpdateReason.SpeakerChange);

            // Show flags are recomputed with the viewing-mode rules, whatever the current mode. In
            // the all-screens loop this runs once per screen.
            UpdateIsShouldShowByViewingMode();
        }

        private void OnMultiviewSpeakerChangedEvent(object sender,
                                                    MultiviewSpeakerSelectionChangedEventArgs e,
                                                    MVScreenPosition changedScreen)
        {
            FSLogger.Error($"OnMultiviewSpeakerChangedEvent speaker: {e.Route}, changedScreen: {changedScreen}");

            // Invalid is rejected here because GetSoundBannerData would index slot -1.
            if(changedScreen == MVScreenPosition.Invalid) {
                FSLogger.Error("Changed screen is invalid.");
                return;
            }

            // With a zone id, only the changed screen's entry takes the route. Without one, every
            // screen gets the same route.
            if (IsDualSoundSupport(e.Zoneid))
            {
                FSLogger.Error($"update speaker in dual sound support model {changedScreen}.");
                UpdateSpeaker(e.Route, changedScreen);
            }
            else
            {
                for (MVScreenPosition pos = MVScreenPosition.First; pos <= (MVScreenPosition)numOfView; ++pos)
                {
                    FSLogger.Error($"update speaker in dual sound not support model {pos}.");
                    UpdateSpeaker(e.Route, pos);
                }
            }
        }

        private void OnChangeVolumeInfoEvent(VolumeInfo changedVolumeInfo, SoundTvOutputRoute changedSpeaker)
        {
            FSLogger.Error($"OnChangeVolumeInfoEvent current: {changedVolumeInfo.ToString()}, {changedSpeaker}");

            // Decides for each entry whether the changed route's volume applies to that entry's
            // route, then stores the volume and notifies listeners.
            foreach (SoundBannerData data in soundBannerDataList)
            {
                FSLogger.Error("OnChangeVolumeInfoEvent pre: " + data.ToString());

                bool shouldUpdateVolumeInfo = false;
                // Routes in one case group count as the same output, so a change on any route in
                // the group updates every entry on that group.
                switch (data.Speaker)
                {
                    case SoundTvOutputRoute.AnynetTx_Radio:
                    case SoundTvOutputRoute.BtAudioAccesory:
                    case SoundTvOutputRoute.AnynetTx_BTWithoutDPA:
                        if (changedSpeaker == SoundTvOutputRoute.AnynetTx_Radio ||
                            changedSpeaker == SoundTvOutputRoute.BtAudioAccesory ||
                            changedSpeaker == SoundTvOutputRoute.AnynetTx_BTWithoutDPA)
                        {
                            shouldUpdateVolumeInfo = true;
                        }
                        break;

                    case SoundTvOutputRoute.AnynetTx_SOundbar:
                    case SoundTvOutputRoute.Nfc:
                    case SoundTvOutputRoute.AnynetTx_NFC:
                        if (changedSpeaker == SoundTvOutputRoute.AnynetTx_SOundbar ||
                            changedSpeaker == SoundTvOutputRoute.Nfc ||
                            changedSpeaker == SoundTvOutputRoute.AnynetTx_NFC)
                        {
                            shouldUpdateVolumeInfo = true;
                        }
                        break;

                    case SoundTvOutputRoute.Bluetooth_SoundShare:
                        // For Bluetooth_SoundShare, the audio type must also fit the entry's
                        // screen, as checked by IsNeedToUpdateBTSpeaker.
                        if (changedSpeaker == SoundTvOutputRoute.Bluetooth_SoundShare && IsNeedToUpdateBTSpeaker(changedVolumeInfo, data.CurrentScreen))
                        {
                            shouldUpdateVolumeInfo = true;
                        }
                        break;

                    case SoundTvOutputRoute.JackAudioCable:
                    case SoundTvOutputRoute.AnynetTx_JjakAudioCable:
                    case SoundTvOutputRoute.AnynetTx_AudioOut:
                        if (changedSpeaker == SoundTvOutputRoute.JackAudioCable ||
                            changedSpeaker == SoundTvOutputRoute.AnynetTx_JjakAudioCable ||
                            changedSpeaker == SoundTvOutputRoute.AnynetTx_AudioOut)
                        {
                            shouldUpdateVolumeInfo = true;
                        }
                        break;

                    case SoundTvOutputRoute.Receiver:
                    case SoundTvOutputRoute.AnynetTx_Receiver:
                        if (changedSpeaker == SoundTvOutputRoute.Receiver ||
                            changedSpeaker == SoundTvOutputRoute.AnynetTx_Receiver)
                        {
                            shouldUpdateVolumeInfo = true;
                        }
                        break;

                    case SoundTvOutputRoute.OpticalJack:
                        // OpticalJack uses the same audio-type check as Bluetooth_SoundShare.
                        if (changedSpeaker == SoundTvOutputRoute.OpticalJack && IsNeedToUpdateBTSpeaker(changedVolumeInfo, data.CurrentScreen))
                        {
                            shouldUpdateVolumeInfo = true;
                        }
                        break;

                    case SoundTvOutputRoute.MultimediaDevice:
                        if (changedSpeaker == SoundTvOutputRoute.MultimediaDevice)
                        {
                            shouldUpdateVolumeInfo = true;
                        }
                        break;

                    // Entries on routes not listed above never take volume changes from this
                    // event.
                    default:
                        shouldUpdateVolumeInfo = false;
                        break;
                }

                if (shouldUpdateVolumeInfo)
                {
                    // The same VolumeInfo object is assigned to each matching entry, unlike the
                    // per-entry copy made by GetVolumeInfoByCurrentSpeakerRoute.
                    data.Volume = changedVolumeInfo;

                    UpdateSoundBannerData(data, SoundBannerConstants.UpdateReason.VolumeChange);

                    // Only a change on the focused screen's entry re-shows the showing banners and
                    // restarts the hide timer.
                    if (data.CurrentScreen == currentFocusedScreen)
                    {
                        UpdateIsShouldShowWhenFocusNotChanged((MVLayoutFocus)currentFocusedScreen);
                    }
                }
            }
        }

        /// <summary>
        /// Copies each screen's level from the map as text. Example: a map with only First -&gt; 3
        /// sets slot 1 to "3" and clears every other slot to an empty string. Each slot is then
        /// notified.
        /// </summary>
        private void OnChangeSoundDistributionLevelEvent(SoundDistributionLevelInfo sdlevelinfo)
        {
            FSLogger.Error("OnChangeSoundDistributionLevelEvent");
            for (MVScreenPosition pos = MVScreenPosition.First; pos <= (MVScreenPosition)numOfView; ++pos)
            {
                SoundBannerData data = soundBannerDataList[(int)pos - 1];
                if (sdlevelinfo.SDLevelMap.ContainsKey(pos))
                {
                    data.SoundDistributionLevel = sdlevelinfo.SDLevelMap[pos].ToString();
                }
                else
                {
                    data.SoundDistributionLevel = string.Empty;
                }

                UpdateSoundBannerData(data, SoundBannerConstants.UpdateReason.SoundDistributionChange);
            }
        }

        /// <summary>
        /// Recomputes the per-screen distribution flags, then only republishes the show state; no
        /// OnSoundBannerDataChanged is raised here.
        /// </summary>
        private void OnChangeSoundDistributionModeEvent(bool isOn)
        {
            FSLogger.Error($"OnChangeSoundDistributionModeEvent : {isOn}");
            for (MVScreenPosition pos = MVScreenPosition.First; pos <= (MVScreenPosition)numOfView; ++pos)
            {
                if (isOn)
                {
                    // When the mode is on, the flag is set only for screens whose top app is a
                    // distribution app.
                    soundBannerDataList[(int)pos - 1].IsSoundDistributionOn = IsScreenDistributionMode(pos);
                }
                else
                {
                    soundBannerDataList[(int)pos - 1].IsSoundDistributionOn = isOn;
                    // When the mode is off, the level is cleared as well, so a banner cannot keep
                    // an old level.
                    soundBannerDataList[(int)pos - 1].SoundDistributionLevel = string.Empty;
                }
            }

            UpdateIsShouldShowByViewingMode();
        }

        #endregion

        #region Sound banner show info update
        /**
         * 1. when open Multiview (editmode, viewing mode)
         * 2. focus change, focus time in, focus time out
         */

        private void UpdateIsShouldShowWhenFocusChanged(MVLayoutFocus focus)
        {
            // AddViewButton is ignored before currentFocusedScreen is written, so the previously
            // focused screen stays current.
            if (focus == MVLayoutFocus.AddViewButton)
            {
                return;
            }

            currentFocusedScreen = (MVScreenPosition)focus;

            // PIPSetting hides every banner. Every other mode uses the viewing-mode rules.
            if (currentMode == MVMode.PIPSetting)
            {
                UpdateIsShouldShowHideAll();
            }
            else
            {
                UpdateIsShouldShowByViewingMode();
            }
        }

        /// <summary>
        /// Re-shows the banners already flagged as showing and restarts the hide timer. Invalid and
        /// AddViewButton focus do nothing.
        /// </summary>
        private void UpdateIsShouldShowWhenFocusNotChanged(MVLayoutFocus focus)
        {
            if (focus == MVLayoutFocus.AddViewButton || focus == MVLayoutFocus.Invalid)
            {
                return;
            }
            InvokeJustShowChangedEvent(true);
            StartHideTimer();
        }

        /// <summary>
        /// A new focus recomputes the show flags, and the same focus re-shows the current banners.
        /// In both cases the hide timer is started.
        /// </summary>
        private void OnFocusTimeIn(MVLayoutFocus curFocus)
        {
            FSLogger.Error($"OnFocusTimeIn cur: {curFocus}");

            if (CheckIgnoreUpdatingShowInfoCase())
            {
                return;
            }

            // The two enums are compared as integers because the method compares a screen position
            // with a layout focus.
            if ((int)currentFocusedScreen != (int)curFocus)
            {
                UpdateIsShouldShowWhenFocusChanged(curFocus);
            }
            else
            {
                UpdateIsShouldShowWhenFocusNotChanged(curFocus);
            }

            StartHideTimer();
        }

        /// <summary>
        /// Acts only in Viewing mode, and only when focus moved to a different screen.
        /// </summary>
        private void OnFocusTimeOut(MVLayoutFocus curFocus)
        {
            FSLogger.Error($"OnFocusTimeOut cur: {curFocus}");

            if (CheckIgnoreUpdatingShowInfoCase())
            {
                return;
            }

            if (currentMode == MVMode.Viewing && (int)currentFocusedScreen != (int)curFocus)
            {
                UpdateIsShouldShowWhenFocusChanged(curFocus);
            }
        }

        /// <summary>
        /// Hides the briefly re-shown banners and stops the timer, so it does not tick again until
        /// the next StartHideTimer.
        /// </summary>
        private bool OnHideTimerExpired(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("OnHideTimerExpired");
            InvokeJustShowChangedEvent(false);
            StopHideTimer();
            return true;
        }

        /// <summary>
        /// The null-conditional makes calls before InitHideTimer do nothing.
        /// </summary>
        private void StartHideTimer()
        {
            FSLogger.Error("StartHideTimer");
            hideTimer?.Start();
        }

        private void StopHideTimer()
        {
            FSLogger.Error("StopHideTimer");
            hideTimer?.Stop();
        }

        /// <summary>
        /// Walks the screens in slot order and raises the event only for entries with IsShowing
        /// set.
        /// </summary>
        private void InvokeJustShowChangedEvent(bool show)
        {
            for (MVScreenPosition screen = MVScreenPosition.First; screen <= (MVScreenPosition)numOfView; ++screen)
            {
                if (GetSoundBannerData(screen).IsShowing)
                {
                    OnJustShowChanged.Invoke(screen, show);
                }
            }
        }
        #endregion

        #region Sound banner show info checking
        /// <summary>
        /// The focus, state and mode are stored before the ignore check, so setting modes still
        /// record them for later handlers.
        /// </summary>
        private void OnChangeMode(MVMode pre, MVMode cur, MVState curState,
                                 MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
        {
            FSLogger.Error($"OnChangeMode cur: {cur}, currentFocusedScreen: {curZone}");

            currentFocusedScreen = curZone;
            curMVState = curState;
            currentMode = cur;

            if (CheckIgnoreUpdatingShowInfoCase())
            {
                return;
            }

            UpdateIsShouldShow(curState);
            // After the flags are recomputed, the banners marked as showing are re-shown and the
            // hide timer starts.
            UpdateIsShouldShowWhenFocusNotChanged((MVLayoutFocus)currentFocusedScreen);
        }

        /// <summary>
        /// True only when the resource center's audio focus is on this screen.
        /// </summary>
        private bool IsScreenSoundOn(MVScreenPosition screen)
        {
            FSLogger.Error($"IsSoundOnInMyZone : {ResourceCenterControl.GetInstance().CurrentAudioFocus}");
            if (ResourceCenterControl.GetInstance().GetCurrentAudioFocus() == screen)
            {
                FSLogger.Error($"Need to show");
                return true;
            }
            return false;
        }

        /// <summary>
        /// For the focused screen, this hides the banner in PIP mode or when the screen has no
        /// audio focus; a focused screen that has audio focus is left unchanged. Any other screen
        /// is shown if it has audio focus and is otherwise left unchanged.
        /// </summary>
        private void UpdateIsShouldShowByEditMode(bool isPIPMode)
        {
            for (int cnt = 1; cnt <= numOfView; ++cnt)
            {
                MVScreenPosition screen = (MVScreenPosition)cnt;
                if (currentFocusedScreen == screen)
                {
                    if (isPIPMode)
                    {
                        UpdateIsShouldShowData(screen, false);
                    }
                    else
                    {
                        if (!IsScreenSoundOn(screen))
                        {
                            UpdateIsShouldShowData(screen, false);
                        }
                    }
                }
                else
                {
                    if (IsScreenSoundOn(screen))
                    {
                        UpdateIsShouldShowData(screen, true);
                    }
                }
            }
        }

        /// <summary>
        /// The focused screen shows only if it has audio focus. Another screen shows if
        /// distribution is off and it has audio focus, or if distribution is on, its top app is a
        /// distribution app and the audio-focused screen's top app is also a distribution app.
        /// Example: focus on First and audio on Second with distribution off shows Second and hides
        /// First and Third.
        /// </summary>
        private void UpdateIsShouldShowByViewingMode()
        {
            for (int cnt = 1; cnt <= numOfView; ++cnt)
            {
                MVScreenPosition screen = (MVScreenPosition)cnt;
                if (currentFocusedScreen == screen)
                {
                    UpdateIsShouldShowData(screen, IsScreenSoundOn(screen));
                    continue;
                }

                if (!soundBannerDataList[cnt - 1].IsSoundDistributionOn && IsScreenSoundOn(screen))
                {
                    UpdateIsShouldShowData(screen, true);
                }
                else if (soundBannerDataList[cnt - 1].IsSoundDistributionOn && IsScreenDistributionMode(screen) &&
                         IsScreenDistributionMode(ResourceCenterControl.GetInstance().CurrentAudioFocus))
                {
                    UpdateIsShouldShowData(screen, true);
                }
                else
                {
                    UpdateIsShouldShowData(screen, false);
                }
            }
        }

        /// <summary>
        /// Sets every slot to hidden and raises OnShowChanged for each one, even if it was already
        /// hidden.
        /// </summary>
        private void UpdateIsShouldShowHideAll() {
            for (int cnt = 1; cnt <= numOfView; ++cnt) {
                MVScreenPosition screen = (MVScreenPosition)cnt;
                UpdateIsShouldShowData(screen, false);
            }
        }

        /// <summary>
        /// Modes not listed here leave the show flags as they are.
        /// </summary>
        private void UpdateIsShouldShow(MVState curState)
        {
            switch (currentMode)
            {
                case MVMode.Edit:
                    UpdateIsShouldShowHideAll();
                    break;
                case MVMode.Viewing:
                case MVMode.Control:
                    UpdateIsShouldShowByViewingMode();
                    break;
                case MVMode.SoundDistributionView:
                case MVMode.PIPSetting:
                    UpdateIsShouldShowHideAll();
                    break;
            }
        }
        #endregion

        #region Util
        /// <summary>
        /// With no sub speaker zone, every volume change applies. Otherwise, the entry on the sub
        /// zone accepts only audioType "sub" and other entries accept only "main". Example: sub
        /// zone Second, a "sub" change updates Second but not First.
        /// </summary>
        private bool IsNeedToUpdateBTSpeaker(VolumeInfo changedVolumeInfo, MVScreenPosition currentScreen)
        {
            FSLogger.Error("IsNeedToUpdateBTSpeaker");
            MVScreenPosition subSpeakerZone = SpeakerManager.GetInstance().GetSubSpeakerZone();
            if (subSpeakerZone.Equals(MVScreenPosition.Invalid))
            {
                return true;
            }
            else
            {
                string subSpeakerAudioType = (subSpeakerZone == currentScreen) ?
                        "sub" : "main";

                return (changedVolumeInfo.audioType.Equals(subSpeakerAudioType));
            }
        }

        /// <summary>
        /// The result is always a new VolumeInfo. When the manager has none for the route, muted
        /// "off" defaults with audio type "main" are used; otherwise the manager's fields are
        /// copied into the entry's own instance.
        /// </summary>
        private VolumeInfo GetVolumeInfoByCurrentSpeakerRoute(SoundTvOutputRoute speaker)
        {
            FSLogger.Error("GetVolumeInfoByCurrentSpeakerRoute");

            VolumeInfo volumeInfo = VolumeInfoManager.GetInstance().GetVolumeInfo(speaker);
            if (volumeInfo == null)
            {
                volumeInfo = new VolumeInfo("off",
                                            "none",
                                            "none",
                                            "main");
            }
            else
            {
                volumeInfo = new VolumeInfo(volumeInfo.mute,
                                            volumeInfo.volumeKey,
                                            volumeInfo.volumeLevel,
                                            volumeInfo.audioType);
            }

            return volumeInfo;
        }

        /// <summary>
        /// A screen with no top app info counts as not being in distribution mode.
        /// </summary>
        private bool IsScreenDistributionMode(MVScreenPosition screen)
        {
            VSTopInfo topInfo = ScreenListManager.GetInstance().GetTopAppInfo(screen);

            if (topInfo != null)
            {
                return SoundDistributionControl.GetInstance().IsDistributionApp(topInfo.CurTopApp.AppID);
            }
            else
                return false;
        }

        /// <summary>
        /// True in the screen position, size and switch setting modes. In these modes, focus and
        /// mode events leave the show state unchanged.
        /// </summary>
        private bool CheckIgnoreUpdatingShowInfoCase()
        {
            return (currentMode == MVMode.ScreenPositionSetting
                    || currentMode == MVMode.ScreenSizeSetting
                    || currentMode == MVMode.ScreenSwitchSetting);
        }

        /// <summary>
        /// Reacts only to finished state machine requests. A secondary request that carries an
        /// action is turned into a slot swap.
        /// </summary>
        private void OnCompleteStatusEvent(State src, State dest, Status status, RequestInfo requestInfo)
        {
            if (status != Status.Done)
            {
                return;
            }

            LayoutChangeAction action;
            // The action string is parsed by enum name into a LayoutChangeAction, and that value
            // selects the swap in ScreenChangePosition.
            if (requestInfo.Reason == RequestReason.RequestSecondaryWithAction &&
                    Enum.Parse(typeof(LayoutChangeAction), requestInfo.Action) is LayoutChangeAction)
            {
                action = (LayoutChangeAction)Enum.Parse(typeof(LayoutChangeAction), requestInfo.Action);
                ScreenChangePosition(action);
            }
            else if(requestInfo.Reason != RequestReason.RequestRemoveView)
            {
                // Other completed requests, except view removal, recompute the show state from the
                // stored focused screen, as if focus had just moved there.
                UpdateIsShouldShowWhenFocusChanged((MVLayoutFocus)currentFocusedScreen);
            }
        }
        #endregion
    }
}
