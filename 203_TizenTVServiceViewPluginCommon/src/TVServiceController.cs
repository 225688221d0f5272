/*
 * Drives the TV service's audio/video for a view plug-in: it mutes audio and video, stops or
 * deactivates the source, ties the video plane to this window, brackets an exclusive AV session
 * and decides on panel mute. Most public calls queue their work on FSParallelThread and return at
 * once; each task logs its own exceptions and returns null. The mute calls and the session
 * start/end share autolock, the static session flag and the held avControl, so mutes only reach
 * the service between TvsExclusiveAVSession(true) and TvsExclusiveAVSession(false).
 * PreviousFullScreenApp, kept up to date through OnChange, decides when disconnecting the video,
 * stopping the preview or panel muting is skipped.
 */
using System;

using Tizen.NUI;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Config;
using Tizen.TV.System.Mbr;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// Used through the Singleton base; as an IConfigStrListener it receives multiview config
    /// changes only while the setter of PreviousFullScreenApp has registered it.
    /// </summary>
    public class TVServiceController : Singleton<TVServiceController>, IConfigStrListener
    {
        /// <summary>
        /// Static cache, so the system-info lookup runs at most once per process however many
        /// instances exist.
        /// </summary>
        private static bool? pigAutoplaySupport;
        /// <summary>
        /// Static and null until first read; the TvsSession getter turns null into false.
        /// </summary>
        private static bool? tvsSession;
        private readonly string MULTISCREEN_APPID = "com.quavilor.tv.multiscreen";
        private readonly string TVVIEWER_APPID = "org.tizen.tv-viewer";
        private readonly string CBDETAIL_APPID = "com.quavilor.tv.ContentsBrowserDetail";
        /// <summary>
        /// Serializes the mute tasks against session start and end, since all of them run on worker
        /// threads.
        /// </summary>
        private object autolock = new object();
        /// <summary>
        /// Starts empty; ConnectToVideo treats empty like the tv-viewer id, and StopPreviewSource
        /// treats it as a reason to stop.
        /// </summary>
        private string previousFullScreenApp = "";
        /// <summary>
        /// Refreshed by ConnectToVideo on each call; SetXWindow gets it when connecting and 0 when
        /// disconnecting.
        /// </summary>
        private int resourceID = 0;
        /// <summary>
        /// Owned for the length of an exclusive session: created on start, disposed and cleared on
        /// end.
        /// </summary>
        private IAVControl avControl = null;
        /// <summary>
        /// Holds the auxiliary hint id after the first IgnoreRegularAspectRatio call, so later
        /// calls only change the value.
        /// </summary>
        private uint? hintIdIgnoreRegular = null;
        public string PreviousFullScreenApp
        {
            get {
                return previousFullScreenApp;
            }
            // Each assignment of the multiscreen id registers for INTERACTIVETHREEUI_BASE changes;
            // OnChange unregisters once multiview is off or the previous app has changed.
            set {
                if (value == MULTISCREEN_APPID)
                {
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.INTERACTIVETHREEUI_BASE, this);
                }
                previousFullScreenApp = value;
            }
        }
        private bool PIGAutoplaySupport
        {
            get {
                // A failed lookup leaves the cache null, so the next read tries again.
                if (!pigAutoplaySupport.HasValue)
                {
                    pigAutoplaySupport = system_info.GetCustomBoolean("com.quavilor/featureconf/eden.pig_autoplay_support");
                }
                return (bool)pigAutoplaySupport;
            }
        }
        private static bool TvsSession
        {
            get {
                if (!tvsSession.HasValue)
                {
                    tvsSession = false;
                }
                return (bool)tvsSession;
            }
            set {
                tvsSession = value;
            }
        }

        /// <summary>
        /// onoff is passed through to the service (1 mutes by default, 0 unmutes). Nothing happens
        /// unless PIG autoplay is supported and an exclusive session is open.
        /// </summary>
        public void MuteAV(int onoff = 1)
        {
            FSParallelThread.Task((o) => {
                try
                {
                    if (PIGAutoplaySupport)
                    {
                        // The session flag is checked under the lock, so a mute cannot run while
                        // TvsExclusiveAVSession is starting or ending the session.
                        lock (autolock)
                        {
                            FSLogger.InfoC("onoff=%d1, tvsSession=%s1", onoff, 9999999L, 9999999L, 9999999L, 9999999L, TvsSession ? "T" : "F");
                            // Returning from the lambda ends the task quietly; the "End" log is
                            // not written.
                            if (!TvsSession) return null;
                            // This local hides the avControl field, so the mute uses a short-lived
                            // control of its own and the session's control is left untouched.
                            using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.MultiView))
                            {
                                // Video and audio are muted independently; a -1 on one is logged
                                // and the other is still tried.
                                if (avControl.MuteVideo(onoff) == -1) FSLogger.ErrorC("Fail - Video mute control - %d1", onoff);
                                if (avControl.MuteAudio(onoff) == -1) FSLogger.ErrorC("Fail - Audio mute control - %d1", onoff);
                            }
                            FSLogger.InfoC("End");
                        }
                    }
                }
                catch (Exception e) { FSLogger.Exception(e); }
                return null;
            });
        }        public void MuteAudio(int onoff)
        {
            // Same guard and locking as MuteAV, but only the audio is muted.
            FSParallelThread.Task((o) => {
                try
                {
                    if (PIGAutoplaySupport)
                    {
                        lock (autolock)
                        {
                            FSLogger.InfoC("onoff=%d1, tvsSession=%s1", onoff, 9999999L, 9999999L, 9999999L, 9999999L, TvsSession ? "T" : "F");
                            if (!TvsSession) return null;
                            using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.MultiView))
                            {
                                if (avControl.MuteAudio(onoff) == -1) FSLogger.ErrorC("Fail - Audio mute control - %d1", onoff);
                            }
                            FSLogger.InfoC("End");
                        }
                    }
                }
                catch (Exception e) { FSLogger.Exception(e); }
                return null;
            });
        }        public void MuteVideo(int onoff = 1)
        {
            // Same guard and locking as MuteAV, but only the video is muted.
            FSParallelThread.Task((o) => {
                try
                {
                    if (PIGAutoplaySupport)
                    {
                        lock (autolock)
                        {
                            FSLogger.InfoC("onoff=%d1, tvsSession=%s1", onoff, 9999999L, 9999999L, 9999999L, 9999999L, TvsSession ? "T" : "F");
                            if (!TvsSession) return null;
                            using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.MultiView))
                            {
                                if (avControl.MuteVideo(onoff) == -1) FSLogger.ErrorC("Fail - Video mute control - %d1", onoff);
                            }
                            FSLogger.InfoC("End");
                        }
                    }
                }
                catch (Exception e) { FSLogger.Exception(e); }
                return null;
            });
        }        public void StopPreviewSource()
        {
            // Skipped when the previous full-screen app is tv-viewer; an empty value still stops
            // the preview. Here a return of 1 means success, unlike the AV calls that signal
            // failure with -1.
            FSParallelThread.Task((o) => {
                try
                {
                    FSLogger.DebugC("PreviousFullScreenApp: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, PreviousFullScreenApp);
                    if (PreviousFullScreenApp != TVVIEWER_APPID)
                    {
                        using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.MultiView))
                        {
                            if (sourceControl.StopPreviewSource() == 1) FSLogger.InfoC("stop preview source - success");
                            else FSLogger.InfoC("stop preview source - fail");
                        }
                    }
                }
                catch (Exception e) { FSLogger.Exception(e); }
                return null;
            });
        }

        // The Edenview plug-in's (116) video tiles say the mute as a bool.
        public void MuteAV(bool mute) => MuteAV(mute ? 1 : 0);
        public void MuteAudio(bool mute) => MuteAudio(mute ? 1 : 0);
        public void MuteVideo(bool mute) => MuteVideo(mute ? 1 : 0);

        /// <summary>
        /// force only matters for disconnecting; a connect request is always sent.
        /// </summary>
        public void ConnectToVideo(bool connect, bool force = false)
        {
            // The window's resource id is read on the calling thread, before the work is queued.
            if (resourceID != TVWindow.GetResourceID(Window.Instance)) resourceID = TVWindow.GetResourceID(Window.Instance);
            FSParallelThread.Task((o) => {
                try
                {
                    FSLogger.InfoC("Request SetXWindow(%d1)", connect ? resourceID : 0);
                    // A disconnect is skipped unless forced when the previous app is empty or
                    // tv-viewer, or when tv-viewer is in the foreground. For example, with the
                    // multiscreen id as previous app and tv-viewer in the background, the
                    // disconnect goes through and SetXWindow(0) is sent.
                    if (!force && !connect && (!(!String.IsNullOrEmpty(PreviousFullScreenApp) && !(PreviousFullScreenApp == TVVIEWER_APPID)) || GetAppState(TVVIEWER_APPID) == ApplicationRunningContext.AppState.Foreground))
                    {
                        FSLogger.InfoC("skip by tv-viewer show");
                        return null;
                    }
                    using (IVideoControl videoControl = TVServiceAPI.Instance().CreateVideoControl(Profile.MultiView))
                    {
                        videoControl.SetXWindow((uint)(connect ? resourceID : 0));
                    }
                }
                catch (Exception e) { FSLogger.Exception(e); }
                return null;
            });
        }

        /// <summary>
        /// Repeated calls with the same value do nothing: start acts only when no session is open,
        /// end only when one is.
        /// </summary>
        public void TvsExclusiveAVSession(bool start)
        {
            FSParallelThread.Task((o) => {
                try
                {
                    if (start && !TvsSession)
                    {
                        lock (autolock)
                        {
                            FSLogger.InfoC("StartExclusiveAVSession");
                            // The flag is set before the service call and stays set even if
                            // StartExclusiveAVSession returns -1, so mutes still go ahead.
                            TvsSession = true;
                            // Kept in the field rather than a using block, because the same
                            // control has to end the session later.
                            avControl = TVServiceAPI.Instance().CreateAVControl(Profile.MultiView);
                            if (avControl.StartExclusiveAVSession() == -1) FSLogger.ErrorC("Fail - StartExclusiveAVSession");
                            // Asks the window manager to ignore the regular aspect ratio while the
                            // session lasts; the end branch sets it back to "0".
                            IgnoreRegularAspectRatio("1");
                        }
                    }
                    else if (!start && TvsSession)
                    {
                        lock (autolock)
                        {
                            FSLogger.InfoC("EndExclusiveAVSession");
                            TvsSession = false;
                            // The flag has already been cleared, so a missing control still ends
                            // the session state; only the service call and the hint reset are
                            // skipped.
                            if (avControl == null)
                            {
                                FSLogger.ErrorC("avControl is null -> Can't EndExclusiveAVSession");
                                return null;
                            }
                            if (avControl.EndExclusiveAVSession() == -1) FSLogger.ErrorC("Fail - EndExclusiveAVSession");
                            IgnoreRegularAspectRatio("0");
                            // Disposed only after EndExclusiveAVSession, so the session is ended
                            // on the control that started it.
                            avControl.Dispose();
                            avControl = null;
                        }
                    }
                    FSLogger.InfoC("End");
                }
                catch (Exception e) { FSLogger.Exception(e); }
                return null;
            });
        }

        /// <summary>
        /// Runs through FSEventManager instead of on the caller's thread.
        /// </summary>
        private void IgnoreRegularAspectRatio(string value)
        {
            FSEventManager.Send<FSEventManager.Object>((o) => {
                // The hint is added only once; after that the stored id is used to change its
                // value.
                if (!hintIdIgnoreRegular.HasValue)
                {
                    hintIdIgnoreRegular = Window.Instance.AddAuxiliaryHint("wm.video.ignore.regular.aspect.ratio", value);
                    FSLogger.InfoC
                    (
                        "wm.video.ignore.regular.aspect.ratio -> %s1, hintId = %d1",
                        (uint)hintIdIgnoreRegular,
                        9999999L, 9999999L, 9999999L, 9999999L,
                        value
                    );
                }
                else Window.Instance.SetAuxiliaryHintValue((uint)hintIdIgnoreRegular, value);
            });
        }        public bool TrySetPanelMuteOnResume()
        {
            try
            {
                // Coming back from the contents browser detail app never sets panel mute.
                if (this.PreviousFullScreenApp == CBDETAIL_APPID)
                {
                    FSLogger.ErrorC("skip - return scenario from UG Detail");
                    return false;
                }
                // Panel mute is set only when AVOC reports the case status as on; an error or off
                // status returns false.
                if (Avocd.AvocGetPanelMuteCaseStatus(out LibavocEnum.AvocSettingOnOffe panelMuteStatus) == LibavocEnum.AvocErrore.AVOC_OK)
                {
                    if (panelMuteStatus == LibavocEnum.AvocSettingOnOffe.AVOC_ON)
                    {
                        FSLogger.ErrorC("Need to panel mute on resume.");
                        Avocd.AvocSetPanelMute(LibavocEnum.AvocSettingOnOffe.AVOC_ON);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }
        /// <summary>
        /// Returns whether the current source needs its resolution reapplied; realPanelMute tells
        /// the caller whether panel mute was actually set. Nothing is done unless toSystem is true
        /// or tv-viewer is in the foreground.
        /// </summary>
        public bool TrySetPanelMute(out bool realPanelMute, bool toSystem = false)
        {
            bool tvviewer = false;
            bool reapplyResolution = false;
            if (toSystem)
            {
                FSLogger.InfoC("Go to system");
                tvviewer = true;
            }
            else if (GetAppState(TVVIEWER_APPID) == ApplicationRunningContext.AppState.Foreground)
            {
                tvviewer = true;
            }
            realPanelMute = false;
            if (tvviewer)
            {
                try
                {
                    // -1 marks "not read", so the log below still shows something if either query
                    // fails.
                    Source source = (Source)(-1);
                    SourceState state = (SourceState)(-1);
                    FSLogger.InfoC("Create SourceControl");
                    using (ISourceControl sctrl = TVServiceAPI.Instance().CreateSourceControl(Profile.MultiView))
                    {
                        FSLogger.InfoC("SourceState & CurrentSourceInfo - Start");
                        // Both queries must return 1; otherwise reapplyResolution stays false and
                        // no panel mute is set.
                        if (sctrl.GetSourceState(ref state) == 1 && sctrl.GetCurrentSourceInfo(ref source) == 1)
                        {
                            // The source is matched by its enum name: "HDMI2" starts with "HDMI"
                            // and qualifies, and so do "USB_C" and "DisplayPort", unless the
                            // signal is not supported.
                            string strSource = source.ToString();
                            if (state != SourceState.SignalNotSupported && 
                                   (strSource.StartsWith("HDMI") || strSource.Equals("USB_C") || strSource.Equals("DisplayPort")))
                            {
                                reapplyResolution = true;
                            }
                        }
                        FSLogger.InfoC("SourceState & CurrentSourceInfo - End");
                    }
                    FSLogger.ErrorC("curSource(State:%s1)=%s2 -> %s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, state.ToString(), source.ToString(), reapplyResolution ? "need ReapplyResolution" : "skip");
                    if (reapplyResolution)
                    {
                        if (toSystem)
                        {
                            MbrActivityIndex activityIndex = Mbr.GetActivityIndex();
                            int dimIndex = (int)activityIndex;
                            // An activity index from 0 to 7 is added to the id, as in "HDMI1/3"
                            // for source HDMI1 at index 3; any other index leaves the bare source
                            // name.
                            string sourceId = (0 <= dimIndex && dimIndex < 8) ? String.Format("{0}/{1}", source, dimIndex) : String.Format("{0}", source);
                            FSLogger.InfoC("mbrIndex : %s1, sourceId: %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(activityIndex), sourceId);
                            SourceInfo sourceInfo;
                            // A null SourceInfo, when the id is unknown, sets no panel mute but
                            // still returns true.
                            SourceManager.GetInstance().GetSourceInfo(sourceId, out sourceInfo);
                            if (sourceInfo != null)
                            {
                                FSLogger.ErrorC("RealSource = %s1 (%s2) -> PanelMute if PC or GameConsole", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(sourceInfo.SourceCategory), sourceId);
                                // On the way to system, only PC and game console sources get panel
                                // mute; the tv-viewer branch below sets it for every qualifying
                                // source.
                                if (sourceInfo.SourceCategory == SourceCategory.PC || sourceInfo.SourceCategory == SourceCategory.GameConsole)
                                {
                                    Avocd.AvocSetPanelMute(LibavocEnum.AvocSettingOnOffe.AVOC_ON);
                                    realPanelMute = true;
                                }
                            }
                        }
                        else
                        {
                            Avocd.AvocSetPanelMute(LibavocEnum.AvocSettingOnOffe.AVOC_ON);
                            realPanelMute = true;
                        }
                    }
                }
                catch (Exception e) { FSLogger.Exception(e); }
            }
            return reapplyResolution;
        }
        /// <summary>
        /// Runs on the caller's thread, unlike the queued calls, and uses a short-lived control of
        /// its own.
        /// </summary>
        public void ReapplyResolution()
        {
            try
            {
                FSLogger.ErrorC("call ReapplyResolution");
                using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.MultiView))
                {
                    if (avControl.ReapplyResolution() == -1) FSLogger.ErrorC("Fail - ReapplyResolution");
                }
                FSLogger.ErrorC("End ReapplyResolution");
            }
            catch (Exception e) { FSLogger.Exception(e); }
        }

        /// <summary>
        /// Any exception yields Undefined, which callers treat as not in the foreground. The
        /// InvalidOperationException message names tv-viewer, whatever appId was passed.
        /// </summary>
        private ApplicationRunningContext.AppState GetAppState(string appId)
        {
            try
            {
                using (ApplicationRunningContext arc = new ApplicationRunningContext(appId))
                {
                    FSLogger.InfoC("%s1 status = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, appId, arc.State.ToString());
                    return arc.State;
                }
            }
            catch (InvalidOperationException)
            {
                FSLogger.ErrorC("InvalidOperation - tv-viewer is not exist!!");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return ApplicationRunningContext.AppState.Undefined;
        }

        /// <summary>
        /// Skipped while any partial app is recorded in vconf or tv-viewer is in the foreground;
        /// the task has no try/catch of its own.
        /// </summary>
        public void DeactivateSource()
        {
            FSParallelThread.Task((o) => {
                string curPartial = Vconf.GetString("memory/appfw/current_partial_appid");
                // An empty or null partial app id lets the deactivation proceed.
                if (!String.IsNullOrEmpty(curPartial) || GetAppState(TVVIEWER_APPID) == ApplicationRunningContext.AppState.Foreground)
                {
                    FSLogger.InfoC("deactivate source - skip (partial:%s1)", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, curPartial);
                    return null;
                }
                using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.MultiView))
                {
                    if (sourceControl.DeactivateSource() == 1) FSLogger.InfoC("deactivate source - success");
                    else FSLogger.InfoC("deactivate source - fail");
                }
                return null;
            });
        }
        /// <summary>
        /// Called by FSConfigAdapter while registered; other keys and empty values are ignored.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.INTERACTIVETHREEUI_BASE && !String.IsNullOrEmpty(changedValue))
            {
                // Expects a JSON object such as {"mode":"off","focused_appid":"..."}; only mode
                // and focused_appid are read.
                JObject obj = JObject.Parse(changedValue);
                FSLogger.InfoC("Multiview Info: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, changedValue);
                // A missing mode is not "off", so it is handled by the else branch.
                if (obj["mode"]?.ToString() == "off")
                {
                    if (obj["focused_appid"] != null)
                    {
                        string focusedAppID = obj["focused_appid"].ToString();
                        // The focused id is matched by prefix with the tv-viewer id. Assigning the
                        // tv-viewer id through the setter does not register again.
                        if (PreviousFullScreenApp == MULTISCREEN_APPID && focusedAppID.StartsWith(TVVIEWER_APPID)) PreviousFullScreenApp = TVVIEWER_APPID;
                    }
                    // Once multiview is off, the listener is removed whether or not the previous
                    // app changed.
                    FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.INTERACTIVETHREEUI_BASE, this);
                }
                else if (PreviousFullScreenApp != MULTISCREEN_APPID) FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.INTERACTIVETHREEUI_BASE, this);
            }
        }
    }
}
