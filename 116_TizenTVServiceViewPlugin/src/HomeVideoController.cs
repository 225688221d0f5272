/*
 * Drives the live-video preview of one home-screen tile. When the tile gains focus, a delay runs
 * before playback of the tile's source starts. The controller then reads the broadcast source
 * state and tells the view, through two registered callbacks, whether to set or clear the video
 * and which state to show. The focus, tune and play flags and the single sourceState field are
 * shared by the timer handlers, the config listener and the selection path. Most steps stop
 * through IsPIGFocusOut once the tile loses focus or is tuned. Callers supply data with
 * SetSourceData, drive OnFocused, OnUnfocused and OnSelected, and must call Dispose to stop the
 * three timers and drop the config registrations.
 */
using Newtonsoft.Json;
using System;
using Flux = Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.Binding;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService;
using TVService = Tizen.TV.Broadcast.TVService;
using Edenview = Tizen.TV.Service.CoBA.Core.Manager;
using System.Globalization;
using Tizen.TV.FLUX.Component.VideoView;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin 
{ 
    /// <summary>
    /// Implements the signal listener interfaces and the config bool listener, so one instance can
    /// be registered with both TVSSignalSubscriber and FSConfigAdapter; each instance tracks one
    /// tile.
    /// </summary>
    internal class HomeVideoController : IDisposable, Edenview.ITvsSignalEventListener, Edenview.ITvsSignalListener, IAdditionalConfigBoolListener{

    /// <summary>
    /// Computed on every read from the current homeVideoData, so log lines show the source name and
    /// play URL of the data most recently stored by SetSourceData.
    /// </summary>
    private string tileName { get => $"{homeVideoData.sourceName}({homeVideoData.action_play_url})"; }
    /// <summary>
    /// Stored by SetSourceData and used, with bpID, only in the select KPI sent after a select or
    /// an auto-tune.
    /// </summary>
    private string id = "";
    private string bpID = "";
    private VideoControlCallback videoControlCallback = null;
    private HomeVideoSourceStateChanged sourceStateChangedCallback = null;

    /// <summary>
    /// Last state reported for the preview. It changes only through UpdatePIGSourceState, which
    /// refuses while focus is out, or through ProcessNoneState on unfocus. None means no state is
    /// known yet, and SetMediaControl refuses setMedia in that case under the default auto-tune
    /// time.
    /// </summary>
    private HomeVideoSourceState sourceState = HomeVideoSourceState.None;

    /// <summary>
    /// One-shot delay between focus and playback; AutoPlay returns false, so each start gives at
    /// most one tick.
    /// </summary>
    private Timer autoPlayTimer = null;
    /// <summary>
    /// Ticks every NO_SIGNAL_DISPLAY_DELAY_TIME milliseconds while a NoSignal state is being
    /// confirmed; see NoSignalUpdateTimer.
    /// </summary>
    private Timer noSignalCheckTimer = null;
    private AutoTuneTimer autoTuneTimer = null;

    private HomeVideoSourceData homeVideoData = new HomeVideoSourceData();

    private bool isFocused = false;
    /// <summary>
    /// Set by a select or an auto-tune. While it is true, IsPIGFocusOut holds, so source-state
    /// checks and media changes are skipped until the next OnFocused or OnUnfocused clears it.
    /// </summary>
    private bool isTuned = false;
    /// <summary>
    /// Set when PlayContent has been called during this focus, and passed to SelectContent so the
    /// tune step knows whether playback already started.
    /// </summary>
    private bool isPlayed = false;
    /// <summary>
    /// Records that AutoPlay subscribed with SubscribeForNoDelayedNotification. OnUnfocused reads
    /// it to pick the matching unsubscribe calls, and CheckSourceState skips its source comparison
    /// while it is set.
    /// </summary>
    private bool nodelayed = false; //for LiveTV
    /// <summary>
    /// Ticks counted by NoSignalUpdateTimer. A nonzero value means a no-signal confirmation is in
    /// progress, which stops ProcessNoSignal from restarting the timer.
    /// </summary>
    private int noSignalCount = 0;
    private static readonly uint NO_SIGNAL_DISPLAY_DELAY_TIME = 1000;

    /// <summary>
    /// Static, so the value is shared by every tile. AutoPlay, AutoTune and OnSelected all reset it
    /// to false, and OnSelected acts on it only while the auto-play timer is still running.
    /// </summary>
    internal static bool deactivateATSC3_0 = false; // When user select tune, set this variable true

    /// <summary>
    /// Cache for IsPIGAutoPlaySupport; it stays null until the system lookup has succeeded once.
    /// </summary>
    private static bool? isPIGAutoPlaySupport = null;

    /// <summary>
    /// Creates all three timers and registers for config changes at once, so every instance must be
    /// disposed to release the timers and the FSConfigAdapter registrations.
    /// </summary>
    public HomeVideoController()
    {
        // Initial interval only; DoFocusedActionForSource sets the interval again before each
        // start.
        autoPlayTimer = new Timer(HomeVideoUtil.GetAutoPlayTimerForTV());
        autoPlayTimer.Tick += AutoPlay;

        autoTuneTimer = new AutoTuneTimer();
        autoTuneTimer.CreateTimer(AutoTune);

        noSignalCheckTimer = new Timer(NO_SIGNAL_DISPLAY_DELAY_TIME);
        noSignalCheckTimer.Tick += NoSignalUpdateTimer;

        RegisterEvent();
    }

    /// <summary>
    /// Holds a single callback; a second registration replaces the first.
    /// </summary>
    public void RegisterVideoControlCallback(VideoControlCallback callback)
    {
        videoControlCallback = callback;
    }

    public void UnregisterVideoControlCallback()
    {
        videoControlCallback = null;
    }

    public void RegisterHomeVideoSourceStateChanged(HomeVideoSourceStateChanged callback)
    {
        sourceStateChangedCallback = callback;
    }

    public void UnregisterHomeVideoSourceStateChanged()
    {
        sourceStateChangedCallback = null;
    }

    /// <summary>
    /// Clears both callbacks first, so a late tick or posted action finds nothing to invoke. The
    /// timers are passed by ref so the helper can reset the fields, and UnregisterEvent mirrors the
    /// RegisterEvent call made in the constructor.
    /// </summary>
    public void Dispose()
    {
        FSLogger.DebugC($"{tileName}");
        videoControlCallback = null;
        sourceStateChangedCallback = null;

        Common.EraseUtil.DisposeAndEraseTimer(ref autoPlayTimer);
        Common.EraseUtil.DisposeAndEraseTimer(ref noSignalCheckTimer);

        autoTuneTimer?.Dispose();
        autoTuneTimer = null;

        UnregisterEvent();
    }

    /// <summary>
    /// The ids are stored even when the data turns out to be unchanged. Compare decides the kind of
    /// update: NotUpdated returns here, any other result replaces the data, and only FullUpdated on
    /// a focused tile reruns OnFocused so the preview restarts with the new source.
    /// </summary>
    public void SetSourceData(string id, string bpID, HomeVideoSourceData data)
    {
        this.id = id;
        this.bpID = bpID;
     
        var updateType = homeVideoData.Compare(data);
        if (updateType == HomeVideoSourceData.HomeVideoDataUpdateType.NotUpdated)
        {
            return;
        }

        // Stores a copy built from data rather than keeping the caller's instance.
        homeVideoData = new HomeVideoSourceData(data);

        homeVideoData.Print(id);

        if (isFocused)
        {
            if (updateType == HomeVideoSourceData.HomeVideoDataUpdateType.FullUpdated)
            {
                FSLogger.ErrorC($"Focused tile has been updated. ({tileName})");
                OnFocused();
            }
        }
    }

    /// <summary>
    /// Reads the same value that IsLocked uses.
    /// </summary>
    public bool GetLockState()
    {
        return homeVideoData.LockState;
    }

    /// <summary>
    /// Once the tile has been tuned, a second select only resets deactivateATSC3_0 and returns.
    /// </summary>
    public void OnSelected()
    {
        if (isTuned)
        {
            FSLogger.ErrorC($"Already Tuned. {tileName}");
            HomeVideoController.deactivateATSC3_0 = false;
            return;
        }

        // Stopped first so the auto-tune timer cannot start a second SelectContent while this one
        // runs.
        autoTuneTimer?.StopTimer();

        // When the select arrives before the auto-play delay has elapsed and deactivateATSC3_0 is
        // set, the main source is set directly through a temporary source control that the using
        // block disposes. An exception is logged, and the select continues.
        if (autoPlayTimer != null && autoPlayTimer.IsRunning() && HomeVideoController.deactivateATSC3_0)
        {
            try
            {
                using (var sourceControl = TVServiceAPI.Instance().CreateSourceControl(
                        TVService.Types.Profile.Main, 0))
                {
                    var ret = sourceControl.SetSource(homeVideoData.source, "com.quavilor.tv.csfs");
                    FSLogger.InfoC($"SetSource[{FSLogger.GetEnumName(homeVideoData.source)}], ret[{ret}]");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
        // Resets the flag, then stops the auto-play timer and any no-signal confirmation, so
        // neither acts after the tune starts.
        HomeVideoController.deactivateATSC3_0 = false;
        autoPlayTimer?.Stop();

        StopSourceStateUpdateTimer();

        // Recent items skip the lock check. Other locked content returns here, before media is
        // cleared or content is selected.
        if (!homeVideoData.isRecent)
        {
            if (IsLocked())
            {
                FSLogger.ErrorC($"locked content. {tileName}");
                return;
            }
        }

        // Clears the preview before handing over to the full tune.
        SetMediaControl(MediaControlType.clearMedia);

        // The last argument false marks a user select, where AutoTune passes true. isTuned is set
        // only on success, and from then on it blocks source-state updates through IsPIGFocusOut.
        if (Singleton<TuneManager>.GetInstance().SelectContent(homeVideoData, isPlayed, false))
        {
            isTuned = true;
            SetTVPlusCaller(false);
            HomeVideoUtil.SendSelectKPI(bpID, id, "click", autoTuneTimer?.GetLastFocusTime().ToString());
        }

    }

    public void OnFocused()
    {
        isFocused = true;
        // Clearing isTuned lets a tile that was tuned earlier show its preview again.
        isTuned = false;
        autoTuneTimer?.SetFocus(true);

        // Under the default auto-tune time, a source of -1 means real data has not arrived. The
        // method then returns before auto-play or auto-tune start; SetSourceData calls OnFocused
        // again when a full update arrives.
        if (Singleton<AutoTuneTimeManager>.GetInstance().IsDefaultAutoTuneTime())
        {
            if (homeVideoData.source == (TVService.Types.Source)(-1))
            {
                FSLogger.ErrorC($"home video data is not updated yet");
                return;
            }
        }

        DoFocusedActionForSource();
        
        // Started after the auto-play step on every path past the early return, including the
        // paths where auto-play is skipped as an exception case.
        autoTuneTimer?.StartTimer();
    }


    public void OnUnfocused()
    {
        FSLogger.DebugC($"{tileName}");
        // Flags, timers and the rating lock state are reset on every call, even when the tile was
        // not focused; the block below runs only on a real loss of focus.
        isTuned = false;
        isPlayed = false;
        autoPlayTimer?.Stop();
        autoTuneTimer?.SetFocus(false);
        autoTuneTimer?.StopTimer();

        homeVideoData.UpdateRatingLockState(false);

        if (isFocused)
        {
            isFocused = false;

            // With auto-play unsupported, the method returns before sourceState is reset, the
            // no-signal timer is stopped, the signals are unsubscribed or None is reported.
            if (!IsPIGAutoPlaySupport)
            {   
                //For TV Plus : If pig option is disabled, do nothing when tile is unfocused from nonHome
                //For STB : don't stop video when tile is unfocused from nonHome.
                FSLogger.DebugC($"{tileName} is unfocused. Do nothing (IsPIGAutoPlaySupport false)");
                return;
            }

            // Sets None directly, because UpdatePIGSourceState would refuse now that isFocused is
            // false.
            ProcessNoneState();

            StopSourceStateUpdateTimer();

            // Recent items subscribed to TVW_SERVICE_EVENT during auto-play, so they unsubscribe
            // here. When recent apps are shown in hold mode, the page show state is set back to
            // full.
            if (homeVideoData.isRecent)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(TVService.Types.SignalType.TVW_SERVICE_EVENT, this);
                if (Page.CurrentState.ShownWithRecentApp == Page.CurrentState.RecentAppSupportType.TypeHold)
                {
                    Page.CurrentState.CurrentShowState = "full";
                }
            }

            // The unsubscribe must match the kind of subscribe used, and nodelayed records which
            // kind AutoPlay used.
            if (nodelayed)
            {
                nodelayed = false;
                Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(TVService.Types.SignalType.TVW_AIT_EVENT, this);
                Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(TVService.Types.SignalType.ATSC30_EA_EVENT, this);
                Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(TVService.Types.SignalType.ATSC30_SERVICE_LOCK_EVENT, this);
            }
            else
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(TVService.Types.SignalType.TVW_AIT_EVENT, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(TVService.Types.SignalType.ATSC30_EA_EVENT, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(TVService.Types.SignalType.ATSC30_SERVICE_LOCK_EVENT, this);
            }

            // Reports None so the view drops any state it showed for this tile.
            sourceStateChangedCallback?.Invoke(HomeVideoSourceState.None);
        }
    }


    public void OnTvsSignalReceived(TVService.Types.SignalType signal)
    {
          
    }


    /// <summary>
    /// Parses signalData as an integer source. A format error yields -1 and false. The finally
    /// block then replaces anything outside -1 to 47 with -1 and false: "48" parses but returns -1
    /// and false, while "-1" passes with true.
    /// </summary>
    private bool GetSourceTypeFromSignalData(TVService.Types.SignalType signal, string signalData, out TVService.Types.Source source)
    {
        bool ret = true;
        source = (TVService.Types.Source)(-1);
        try
        {
            FSLogger.DebugC($"{FSLogger.GetEnumName(signal)}: {signalData} (source type)");
            source = (TVService.Types.Source)int.Parse(signalData, NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        catch (FormatException e)
        {
            FSLogger.ErrorC($"[{FSLogger.GetEnumName(signal)}] {e.Message}: {signalData}");
            source = (TVService.Types.Source)(-1);
            ret = false;
        }
        finally
        {
            if ((int)source < -1 || (int)source >= 48)
            {
                FSLogger.ErrorC($"[{FSLogger.GetEnumName(signal)}] Invalid Source Type: {signalData}");
                source = (TVService.Types.Source)(-1);
                ret = false;
            }
        }

        return ret;
    }

    /// <summary>
    /// Follows the same pattern for the source state, with a valid range of -1 to 4; for example
    /// "5" parses but is replaced with -1 and false.
    /// </summary>
    private bool GetSourceStateFromSignalData(TVService.Types.SignalType signal, string signalData, out TVService.Types.SourceState state)
    {
        bool ret = true;
        state = (TVService.Types.SourceState)(-1);
        try
        {
            FSLogger.DebugC($"{FSLogger.GetEnumName(signal)}: {signalData} (source state)");
            state = (TVService.Types.SourceState)int.Parse(signalData, NumberStyles.Any, CultureInfo.InvariantCulture);
        }
        catch (FormatException e)
        {
            FSLogger.ErrorC($"[{FSLogger.GetEnumName(signal)}] {e.Message}: {signalData}");
            state = (TVService.Types.SourceState)(-1);
            ret = false;
        }
        finally
        {
            if ((int)state < -1 || (int)state > 4)
            {
                FSLogger.ErrorC($"[{FSLogger.GetEnumName(signal)}] Invalid Source State: {signalData}");
                state = (TVService.Types.SourceState)(-1);
                ret = false;
            }
        }

        return ret;
    }

    /// <summary>
    /// Config listener that is ignored unless the tile is focused. A change in CI or NAGSAM
    /// validity rechecks the state for any source. The no-signal-with-loading flag triggers a
    /// recheck only for DtvMain tiles whose isTVPlus is false.
    /// </summary>
    public void OnChange(string key, bool changedValue)
    {
        FSLogger.DebugC($"[{tileName}/{(isFocused ? "T" : "F")}] key: {key}, value: {(changedValue ? "T" : "F")}");

        if (!isFocused)
        {
            return;
        }

        if (key == HomeVideoUtil.VCONF_CI_STATUS_VALID || key == HomeVideoUtil.VCONF_NAGSAM_STATUS_VALID)
        {
            CheckSourceState();
        }
        else if (key == HomeVideoUtil.VCONF_NOSIGNAL_WITH_LOADING)
        {
            if (homeVideoData.source == TVService.Types.Source.DtvMain
                && !homeVideoData.isTVPlus)
            {
                CheckSourceState();
            }
        }
    }


    protected virtual void RegisterEvent()
    {
        // The two CI keys are registered only when GetNumberOfCI is positive; UnregisterEvent
        // applies the same test, so registrations and unregistrations stay paired.
        if (HomeVideoUtil.GetNumberOfCI > 0)
        {
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(HomeVideoUtil.VCONF_CI_STATUS_VALID, this);
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(HomeVideoUtil.VCONF_NAGSAM_STATUS_VALID, this);
        }

        FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(HomeVideoUtil.VCONF_NOSIGNAL_WITH_LOADING, this);
    }

    protected virtual void UnregisterEvent()
    {
        if (HomeVideoUtil.GetNumberOfCI > 0)
        {
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(HomeVideoUtil.VCONF_CI_STATUS_VALID, this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(HomeVideoUtil.VCONF_NAGSAM_STATUS_VALID, this);
        }

        FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(HomeVideoUtil.VCONF_NOSIGNAL_WITH_LOADING, this);
    }

    protected void DoFocusedActionForSource()
    {
        // Exception cases end here with no playback: a recording that blocks the channel change,
        // auto-play not supported, or a wrong antenna mode.
        if (IsExceptCaseOfAutoPlay()) return;      

        // Under the default auto-tune time, the one-shot timer is stopped and restarted so the
        // delay counts from this focus. Recent items and DtvMain use the TV delay, and other
        // sources use STB_AUTO_PLAY_DELAY_TIME. Otherwise AutoPlay runs at once with null
        // arguments.
        if (Singleton<AutoTuneTimeManager>.GetInstance().IsDefaultAutoTuneTime())
        {
            autoPlayTimer.Stop();
            autoPlayTimer.Interval = (homeVideoData.isRecent ||
                   homeVideoData.source == TVService.Types.Source.DtvMain) ? HomeVideoUtil.GetAutoPlayTimerForTV() : HomeVideoUtil.STB_AUTO_PLAY_DELAY_TIME;
            FSLogger.InfoC($"AutoPlay time = {autoPlayTimer.Interval}");
            autoPlayTimer.Start();

            Page.CurrentState.AutoPlayTimeForTV = Page.CurrentState.AutoPlayType.notSet;
        }
        else
        {
            AutoPlay(null, null);
        }
    }

    /// <summary>
    /// Sends setMedia or clearMedia to the view callback. It is skipped on the SDK emulator and for
    /// locked content, including clearMedia. Under the default auto-tune time, setMedia is also
    /// skipped while sourceState is still None, so media is set only after a source state has been
    /// reported.
    /// </summary>
    protected void SetMediaControl(MediaControlType control, bool audioOnly = false)
    {
        if (FSSystemProperty.IsSdkEmulator)
        {
            FSLogger.ErrorC($"Skip SetMediaControl. [{tileName}: {FSLogger.GetEnumName(control)}]");
            return;
        }

        if (IsLocked())
        {
            FSLogger.InfoC($"Skip SetMediaControl. => compId[{tileName}] is locked]");
            return;
        }

        FSLogger.InfoC($"SetMediaControl => compId[{tileName}] control[{FSLogger.GetEnumName(control)}] audioOnly[{(audioOnly ? "T" : "F")}] sourceState[{FSLogger.GetEnumName(sourceState)}]");

        if ( Singleton<AutoTuneTimeManager>.GetInstance().IsDefaultAutoTuneTime()
            && control == MediaControlType.setMedia && sourceState == HomeVideoSourceState.None)
        {
            FSLogger.ErrorC("Skip SetMediaControl.");
            return;
        }

        // The callback runs on the main thread. When called from another thread, the call is
        // posted and reads videoControlCallback when it runs, so an unregister made in between
        // wins.
        if (HomeVideoUtil.IsMainThread())
        {
            videoControlCallback?.Invoke(control, audioOnly);
        }
        else
        {
            FSEventManager.Send<FSEventManager.Object>((obj) =>
            {
                videoControlCallback?.Invoke(control, audioOnly);
            }, new FSEventManager.Object(null), FSEventManager.Priority.Normal);
        }
    }


    private bool IsLocked()
    {
        return homeVideoData.LockState;
    }

    /// <summary>
    /// Arguments left at -1 mean the values are queried. With stateValid false, curSourceState is
    /// ignored and queried as well. The finally block logs the outcome even on the early returns
    /// inside try.
    /// </summary>
    private void CheckSourceState(TVService.Types.Source curSource = (TVService.Types.Source)(-1), TVService.Types.SourceState curSourceState = (TVService.Types.SourceState)(-1), bool stateValid = false)
    {
        TVService.Types.Resolution resolution = TVService.Types.Resolution.NONE;

        // don't control PIG when HomeView is unfocused or autoTuned. prevent from changing to nosignal state(Eden-228779)
        if (IsPIGFocusOut())
        {
            FSLogger.InfoC($"skip. {tileName} (focus:{(isFocused ? "T" : "F")}. tune:{(isTuned ? "T" : "F")})");
            return;
        }

        if (curSource == (TVService.Types.Source)(-1))
        {
            curSource = HomeVideoUtil.GetCurrentSource(0);
        }

        if (nodelayed)
        {
            // After a no-delayed AutoPlay, the current source is not compared, so the state check
            // runs even if the reported source differs.
            FSLogger.ErrorC($"Do not check source type. (cur: {FSLogger.GetEnumName(curSource)}, homevideo: {FSLogger.GetEnumName(homeVideoData.source)})");
        }
        else if (curSource != (TVService.Types.Source)(-1) && curSource != homeVideoData.source)
        {
            FSLogger.ErrorC($"[{tileName}] current source is {FSLogger.GetEnumName(curSource)}. Not home video source {FSLogger.GetEnumName(homeVideoData.source)}");
            return;
        }

        try
        {
            using (new CheckTime($"[{tileName}] Check source state"))
            {
                if (stateValid == false)
                {
                    curSourceState = HomeVideoUtil.GetSourceState();
                }

                FSLogger.InfoC($"GetSourceState:{FSLogger.GetEnumName(curSourceState)}, ({id})");

                // States not listed here leave sourceState unchanged, and no callback or media
                // call is made.
                switch (curSourceState)
                {
                    case TVService.Types.SourceState.NoSignal:
                        ProcessNoSignal();
                        break;

                    case TVService.Types.SourceState.NotSupport:
                        ProcessNotSupport();
                        break;

                    case TVService.Types.SourceState.Setting:
                        UpdatePIGSourceState(HomeVideoSourceState.Setting);
                        break;

                    case TVService.Types.SourceState.NONE:
                        UpdatePIGSourceState(HomeVideoSourceState.None);
                        break;

                    // For sources other than DtvMain, SignalOk shows the video directly. DtvMain
                    // first goes through the ATSC 3.0 certificate check, then the resolution
                    // check.
                    case TVService.Types.SourceState.SignalOk:
                        if (homeVideoData.source != TVService.Types.Source.DtvMain)
                        {
                            ProcessSignalOk();
                        }
                        else
                        {
                            if (HomeVideoUtil.CheckIsATSC3InsecureChannel() &&
                                    HomeVideoUtil.CheckATSC3ServiceCertWatchStatus() == false)
                            {
                                FSLogger.InfoC($"ATSC 3.0 Channel. Insecrue Channel");
                                ProcessNotSupport();
                                return;
                            }
                            resolution = HomeVideoUtil.GetResolutionState();

                            FSLogger.InfoC($"GetResolutionState:{FSLogger.GetEnumName(resolution)} ({tileName})");

                            // Resolution OTHER is handled as an audio channel and shown only when
                            // CI is valid. OUT_OF_RESOLUTION is handled as NotSupport, and any
                            // other resolution as SignalOk.
                            if (resolution == TVService.Types.Resolution.OTHER)
                            {
                                if (!HomeVideoUtil.CheckCIValid())
                                {
                                    FSLogger.ErrorC("ci status is false");
                                    return;
                                }
                                ProcessAudioChannel();
                            }
                            else if (resolution == TVService.Types.Resolution.OUT_OF_RESOLUTION)
                            {
                                ProcessNotSupport();
                            }
                            else
                            {
                                ProcessSignalOk();
                            }
                        }
                        break;
                }

            }
        }
        finally
        {
            FSLogger.InfoC($"[{tileName}] Source: {FSLogger.GetEnumName(homeVideoData.source)}, source state:{FSLogger.GetEnumName(sourceState)}, GetSourceState:{FSLogger.GetEnumName(curSourceState)}, GetResolutionState:{FSLogger.GetEnumName(resolution)}");
        }
    }

    /// <summary>
    /// Returns true only for a real transition on a focused tile that is not tuned. Callers notify
    /// the view only then, so a repeated state causes no repeated media calls.
    /// </summary>
    private bool UpdatePIGSourceState(HomeVideoSourceState curState)
    {
        if (sourceState == curState)
        {
            return false;
        }

        if (IsPIGFocusOut())
        {
            FSLogger.ErrorC($"[{tileName}] Don't update source state. isFocused:{(isFocused ? "T" : "F")}, isTuned:{(isTuned ? "T" : "F")}");
            return false;
        }

        // Any state other than NoSignal ends the no-signal confirmation. Leaving NoSignal also
        // restarts the auto-tune timer that NoSignalUpdateTimer stops.
        if (curState != HomeVideoSourceState.NoSignal)
        {
            FSLogger.DebugC($"Stop NoSignal Updater. (cur: {FSLogger.GetEnumName(curState)})");
            StopSourceStateUpdateTimer();

            if (sourceState == HomeVideoSourceState.NoSignal)
            {
                // if PIG was NoSignal, start AutoTune timer.
                autoTuneTimer?.StartTimer();
            }
        }

        FSLogger.ErrorC($"[{tileName}] {FSLogger.GetEnumName(sourceState)} -> {FSLogger.GetEnumName(curState)}");

        sourceState = curState;

        return true;
    }

    /// <summary>
    /// The sourceState parameter hides the field. ProcessNoSignal always passes NoSignal, so the
    /// result depends on the source being DtvMain and on the loading flag.
    /// </summary>
    private bool IsNoSignalReplacedWithLoading(TVService.Types.Source sourceType, HomeVideoSourceState sourceState)
    {
        return ((sourceType == TVService.Types.Source.DtvMain)
                && (sourceState == HomeVideoSourceState.NoSignal)
                && (HomeVideoUtil.GetNoSignalWithLoadingFlag() == true));
    }

    private void ProcessNoSignal()
    {
        // With the loading flag set on a DtvMain tile, NoSignalWithLoading is shown at once, with
        // updateLock false and media cleared.
        if (IsNoSignalReplacedWithLoading(homeVideoData.source, HomeVideoSourceState.NoSignal))
        {
            FSLogger.ErrorC($"[{tileName}] No signal with loading case.");

            if (UpdatePIGSourceState(HomeVideoSourceState.NoSignalWithLoading))
            {
                NotifyPIGStateChanged(HomeVideoSourceState.NoSignalWithLoading, MediaControlType.clearMedia, false);
            }
        }
        else
        {
            // Plain NoSignal is recorded but not shown yet. The timer starts with noSignalCount at
            // 1, and NoSignalUpdateTimer later decides whether to notify.
            if (UpdatePIGSourceState(HomeVideoSourceState.NoSignal))
            {
                if (noSignalCount > 0)
                {
                    FSLogger.ErrorC($"[{tileName}] No Signal Timer is running");

                }
                else if (noSignalCheckTimer == null)
                {
                    FSLogger.ErrorC($"[{tileName}] noSignalCheckTimer is null");

                }
                else if (HomeVideoUtil.IsMainThread())
                {
                    if (noSignalCheckTimer.IsRunning())
                    {
                        StopSourceStateUpdateTimer();
                    }
                    FSLogger.ErrorC($"[{tileName}] Start No Signal Timer");
                    noSignalCount = 1;
                    noSignalCheckTimer.Start();
                }
                else
                {
                    FSEventManager.Send<FSEventManager.Object>((obj) =>
                    {
                        if (noSignalCheckTimer.IsRunning())
                        {
                            StopSourceStateUpdateTimer();
                        }
                        FSLogger.ErrorC($"[{tileName}] Start No Signal Timer");
                        noSignalCount = 1;
                        noSignalCheckTimer.Start();
                    }, new FSEventManager.Object(null), FSEventManager.Priority.Post);

                }
            }
        }
    }

    /// <summary>
    /// Notifies the view only on a real transition, and sets media with audioOnly true.
    /// </summary>
    private void ProcessAudioChannel()
    {
        if (!UpdatePIGSourceState(HomeVideoSourceState.AudioChannel))
        {
            FSLogger.InfoC($"[{tileName}] No need to update view");
        }
        else if (IsPIGFocusOut())
        {
            FSLogger.InfoC($"[{tileName}] No need to set media. isFocused:{(isFocused ? "T" : "F")}, isTuned:{(isTuned ? "T" : "F")}");
        }
        else
            NotifyPIGStateChanged(HomeVideoSourceState.AudioChannel, MediaControlType.setMedia, true);
    }

    /// <summary>
    /// Clears media when the state changes to NotSupport; the lock state is refreshed through
    /// updateLock's default value.
    /// </summary>
    private void ProcessNotSupport()
    {
        if (UpdatePIGSourceState(HomeVideoSourceState.NotSupport))
        {
            NotifyPIGStateChanged(HomeVideoSourceState.NotSupport, MediaControlType.clearMedia);
        }
    }

    /// <summary>
    /// Sets full media when the state changes to SignalOk on a tile that is still focused and not
    /// tuned.
    /// </summary>
    private void ProcessSignalOk()
    {
        if (!UpdatePIGSourceState(HomeVideoSourceState.SignalOk))
        {
            FSLogger.InfoC($"[{tileName}] No need to update view");
        }
        else if (IsPIGFocusOut())
        {
            FSLogger.InfoC($"[{tileName}] No need to set media. isFocused:{(isFocused ? "T" : "F")}, isTuned:{(isTuned ? "T" : "F")}");
        }
        else NotifyPIGStateChanged(HomeVideoSourceState.SignalOk, MediaControlType.setMedia);
    }

    /// <summary>
    /// Skips UpdatePIGSourceState's checks; no callback or media call is made here, and OnUnfocused
    /// reports None afterwards.
    /// </summary>
    private void ProcessNoneState()
    {
        var prevState = sourceState;

        sourceState = HomeVideoSourceState.None;

        FSLogger.DebugC($"[{tileName}] {FSLogger.GetEnumName(prevState)} -> {FSLogger.GetEnumName(sourceState)}");
    }

    /// <summary>
    /// Handles the auto-play timer tick and is also called directly with null arguments. It returns
    /// false in every case, so the timer stops after one tick. Playback runs on a background task
    /// under the default auto-tune time, and otherwise runs here with no-delayed subscriptions.
    /// </summary>
    private bool AutoPlay(Object source, Timer.TickEventArgs args)
    {
        HomeVideoController.deactivateATSC3_0 = false;
        if (IsPIGAutoPlaySupport == false)
        {
            FSLogger.DebugC($"[{tileName}] Skip AutoPlay !!!!!");
            return false;
        }

        //Check resource checker.If it's already locked, do not send AutoPlay because lock info will not be sent among OS.
        if (IsLocked())
        {
            FSLogger.InfoC($"[{tileName}] is locked. Do not auto play.");
            return false;
        }

        Page.CurrentState.WindowHintTvsState = "1";
        Page.CurrentState.SetWindowHintLimitFPS(true);

        Singleton<Common.TVServiceController>.GetInstance().ConnectToVideo(true, false);

        if (Singleton<AutoTuneTimeManager>.GetInstance().IsDefaultAutoTuneTime())
        {
            AutoPlayInThread();
        }
        else
        {
            // Set before subscribing, so OnUnfocused later removes the no-delayed subscriptions.
            nodelayed = true;
            if (homeVideoData.isRecent)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVService.Types.SignalType.TVW_SERVICE_EVENT, this);
            }

            Singleton<TVSSignalSubscriber>.GetInstance().SubscribeForNoDelayedNotification(TVService.Types.SignalType.TVW_AIT_EVENT, this);
            Singleton<TVSSignalSubscriber>.GetInstance().SubscribeForNoDelayedNotification(TVService.Types.SignalType.ATSC30_SERVICE_LOCK_EVENT, this);
            Singleton<TVSSignalSubscriber>.GetInstance().SubscribeForNoDelayedNotification(TVService.Types.SignalType.ATSC30_EA_EVENT, this);

            isPlayed = true;
            Singleton<TuneManager>.GetInstance().PlayContent(homeVideoData.action_type, homeVideoData.source, homeVideoData.action_play_url);

            // For tiles whose isTVPlus is false, the state is read once after PlayContent.
            // SignalOk sets media directly, NoSignal starts the confirmation path, and other
            // states lead to no action here.
            if (homeVideoData.isTVPlus == false)
            {
                var signalState = HomeVideoUtil.GetSourceState();
                if (signalState == TVService.Types.SourceState.SignalOk)
                {
                    FSLogger.InfoC($"TVS SignalOK, SetMedia");
                    SetMediaControl(MediaControlType.setMedia);
                }
                else if (signalState == TVService.Types.SourceState.NoSignal)
                {
                    FSLogger.InfoC($"TVS NoSignal, Call ProcessNoSignal");
                    ProcessNoSignal();
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Handles the auto-tune timer and returns false in every case. It is refused while NoSignal,
    /// locked or out of focus.
    /// </summary>
    private bool AutoTune()
    {
        HomeVideoController.deactivateATSC3_0 = false;
        if (sourceState == HomeVideoSourceState.NoSignal)
        {
            FSLogger.InfoC($"{tileName} is NoSignal. Do not support autoTune");
            return false;
        }

        if (IsLocked())
        {
            FSLogger.InfoC($"[{tileName}]  is locked. Do not support autoTune.");
            return false;
        }

        if (IsPIGFocusOut())
        {
            FSLogger.InfoC($"[{tileName}] is focus out");
            return false;
        }

        // Set before SelectContent, so later state updates and media calls are blocked even if
        // SelectContent returns false. Media is cleared and the caller recorded only on success.
        isTuned = true;

        if (Singleton<TuneManager>.GetInstance().SelectContent(homeVideoData, isPlayed, true))
        {
            SetMediaControl(MediaControlType.clearMedia);
            SetTVPlusCaller(true);
            HomeVideoUtil.SendSelectKPI(bpID, id, "autotune", autoTuneTimer?.GetLastFocusTime().ToString());
        }
        return false;
    }

    /// <summary>
    /// Runs the subscriptions and PlayContent on FSParallelThread; no media call is made in this
    /// task.
    /// </summary>
    private void AutoPlayInThread()
    {
        FSParallelThread.Task((o) =>
        {
            // Focus is checked again inside the task, because the tile may lose focus or be tuned
            // before the task runs.
            if (IsPIGFocusOut())
            {
                FSLogger.ErrorC($"[{tileName}] is unfocused. Don't play PIG ({FSLogger.GetEnumName(homeVideoData.source)}/{homeVideoData.action_play_url})");
                return null;
            }

            if (homeVideoData.isRecent)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVService.Types.SignalType.TVW_SERVICE_EVENT, this);
            }

            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVService.Types.SignalType.TVW_AIT_EVENT, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVService.Types.SignalType.ATSC30_SERVICE_LOCK_EVENT, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVService.Types.SignalType.ATSC30_EA_EVENT, this);

            using (new CheckTime($"Auto Play: {tileName}"))
            {
                isPlayed = true;
                Singleton<TuneManager>.GetInstance().PlayContent(homeVideoData.action_type, homeVideoData.source, homeVideoData.action_play_url);

            }
            return null;

        }, null, false, 5000);
    }

    /// <summary>
    /// Runs each second after ProcessNoSignal sets the count to 1. Trace for a steady no signal:
    /// tick one raises the count to 2, tick two raises it to 3, and tick three finds 3, resets it
    /// to 0, stops auto-tune and shows NoSignal with media cleared. So NoSignal appears after about
    /// three seconds.
    /// </summary>
    private bool NoSignalUpdateTimer(Object source, Timer.TickEventArgs args)
    {
        // If the state has already left NoSignal, the count is reset and the timer stops.
        if (sourceState != HomeVideoSourceState.NoSignal)
        {
            noSignalCount = 0;
            return false;
        }

        CheckSourceState();

        FSLogger.DebugC($"[{tileName}] count:{noSignalCount}, sourceState: {FSLogger.GetEnumName(sourceState)}");

        if (noSignalCount >= 3 && sourceState == HomeVideoSourceState.NoSignal)
        {
            noSignalCount = 0;
            autoTuneTimer?.StopTimer(); //Deactivate tune timer until updated, prevent from screen changing occured.
            NotifyPIGStateChanged(HomeVideoSourceState.NoSignal, MediaControlType.clearMedia, false);
            return false;
        }

        ++noSignalCount;

        // Stops the timer if the count has passed 3 without taking the notify branch.
        if (noSignalCount > 3)
        {
            return false;
        }

        return true;
    }

    private void StopSourceStateUpdateTimer()
    {
        FSLogger.DebugC($"[{tileName}] current source state {FSLogger.GetEnumName(sourceState)}");

        // The count and the timer are changed only on the main thread; from another thread the
        // change is posted with Post priority.
        if (HomeVideoUtil.IsMainThread())
        {
            noSignalCount = 0;
            noSignalCheckTimer?.Stop();
        }
        else
        {
            FSEventManager.Send<FSEventManager.Object>((obj) =>
            {
                noSignalCount = 0;
                noSignalCheckTimer?.Stop();
            }, new FSEventManager.Object(null), FSEventManager.Priority.Post);

        }
    }

    /// <summary>
    /// The sourceState parameter hides the field and is only forwarded. The lock state is refreshed
    /// before the callback so the view sees current lock info. SetMediaControl then skips media if
    /// the refreshed state is locked.
    /// </summary>
    private void NotifyPIGStateChanged(HomeVideoSourceState sourceState, MediaControlType control, bool audioOnly = false, bool updateLock = true)
    {
        FSLogger.DebugC($"sourceState: {FSLogger.GetEnumName(sourceState)}, control: {FSLogger.GetEnumName(control)}");

        // Update Lock as well. Because Lock current Info can not be reached if fullhomeview does not supports PIG autoplay.
        if (updateLock)
        {
            homeVideoData.UpdateRatingLockState();
            homeVideoData.UpdateTempUnlockState();
        }

        // open tile lock popup
        sourceStateChangedCallback?.Invoke(sourceState);

        SetMediaControl(control, audioOnly);
    }

    /// <summary>
    /// True when the tile is unfocused or already tuned; most state, media and play steps stop on
    /// it.
    /// </summary>
    private bool IsPIGFocusOut()
    {
        return (!isFocused || isTuned);
    }

    /// <summary>
    /// Only for isTVPlus tiles: writes one of four tvplus_caller values, chosen by recent or not
    /// and by auto-tune or click.
    /// </summary>
    private void SetTVPlusCaller(bool autoTune)
    {
        if (!homeVideoData.isTVPlus) return;

        if (homeVideoData.isRecent)
        {
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.tvplus_caller, autoTune ? "eden_recent_auto" : "eden_recent_click");
        }
        else
        {
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.tvplus_caller, autoTune ? "eden_on_now_auto" : "eden_on_now_click");
        }
    }

    private bool IsExceptCaseOfAutoPlay()
    {
        // The recording check comes first, so its toast is shown even when auto-play is
        // unsupported. The antenna mode check applies only to DtvMain isTVPlus tiles.
        if (homeVideoData.source == TVService.Types.Source.DtvMain && !homeVideoData.isTVPlus
            && !PvrManager.IsChChangeAvailableOnRecording(homeVideoData.action_play_url))
        {
            ShowToastPIGAutoPlayNotAvailable();
            return true;
        }

        if (IsPIGAutoPlaySupport == false)
        {
            return true;
        }

        if (homeVideoData.source == TVService.Types.Source.DtvMain && homeVideoData.isTVPlus)
        {
            if (!IsCurrentTvMode(homeVideoData.TVPlusAntennaMode, homeVideoData.TVPlusServiceMode))
            {
                FSLogger.ErrorC($"Current antenna is not for TVPlus({homeVideoData.action_play_url}, {FSLogger.GetEnumName(homeVideoData.TVPlusAntennaMode)}-{FSLogger.GetEnumName(homeVideoData.TVPlusServiceMode)})");
                return true;
            }
        }

        return false;
    }

    private static bool IsCurrentTvMode(TVService.Types.AntennaMode antennaMode, TVService.Types.ServiceMode serviceMode)
    {
        TVService.Types.TvMode tvMode;
        Singleton<TvModeCache>.GetInstance().GetTvMode(out tvMode);

        // A missing cached mode counts as a mismatch, and the log then prints -1 for both parts.
        if (tvMode != null && tvMode.antennaMode == antennaMode && tvMode.serviceMode == serviceMode)
        {
            return true;
        }

        FSLogger.InfoC($"curTvMode: {FSLogger.GetEnumName(tvMode?.antennaMode ?? (TVService.Types.AntennaMode)(-1))}-{FSLogger.GetEnumName(tvMode?.serviceMode ?? (TVService.Types.ServiceMode)(-1))},"
                        + $" givenTvMode: {FSLogger.GetEnumName(antennaMode)}-{FSLogger.GetEnumName(serviceMode)}");
        return false;
    }

    private static void ShowToastPIGAutoPlayNotAvailable()
    {
        new Tizen.TV.Service.CoBA.BPI.ToastPopup(Tizen.Tv.App.CoBA.Edenview.ResourceGUI.ResourceTts.Text(Tizen.Tv.App.CoBA.Edenview.ResourceGUI.ResourceTts.TextType.OnNowPreviewNotSupportedOnRecording)).Show();
    }

    /// <summary>
    /// Read once from system info and cached. On an exception it returns true without caching, so
    /// the lookup is tried again on the next read.
    /// </summary>
    private static bool IsPIGAutoPlaySupport
    {
        get
        {
            if (isPIGAutoPlaySupport == null)
            {
                try
                {
                    bool result = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/eden.pig_autoplay_support");
                    FSLogger.DebugC($"[pig_autoplay_support|{(result ? "T" : "F")}]");
                    isPIGAutoPlaySupport = result;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"Exception:[{nameof(IsPIGAutoPlaySupport)}] - {e.Message}");
                    return true; //Default : support
                }
            }

            return (bool)isPIGAutoPlaySupport;
        }
    }
}
}
