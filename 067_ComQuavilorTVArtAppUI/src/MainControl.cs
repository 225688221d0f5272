/*
 * Routes every way the art app can be entered to the right first screen and manages what happens
 * when the window is resumed. Each StartWith method takes an EntranceInfo, keeps it in the entInfo
 * field while the window is not yet resumed, prepares or raises the main window, and either starts
 * content or shows a landing page. ResumeLifeStyleMode then reads that stored entrance to choose
 * the wallpaper or sub-window handling, the UI status and the delay before the black window is
 * hidden, and finally clears it. Two one-shot NUI timers handle exit and black-window hiding. UI
 * events sent to this type are dispatched to handler classes looked up by event type.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;
using Tizen.Multimedia;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.NUI;
using Tizen.TV.Application;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Network.Connection;
using Tizen.TV.System;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.CoBA.Common;
using System.Runtime.InteropServices;
using Tizen.Bixby;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.Applications;
using Tizen.TV.Multimedia;
using Tizen.TV.System.PAM;
using Tizen.TV.System.Screen;
using Apps = Tizen.Applications;
using NUI = Tizen.NUI;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class MainControl
    {
        /// <summary>
        /// Holds three facts about how the app was launched; each setter has its own rule for when
        /// a value may change, and only Reset clears all of them together.
        /// </summary>
        public class ReturnPolicyData
        {
            private const string LaunchModeArtBoot = "artboot";

            public bool IsLaunchedByCSFS { get; private set; }
            public bool IsArtBoot { get; private set; }
            public string CallerAppID { get; private set; } = string.Empty;

            /// <summary>
            /// CallerAppID is always overwritten, but the CSFS flag is recomputed only when it is
            /// not already true for a mycontents caller. Example: home.art sets the flag to true; a
            /// later mycontents call changes CallerAppID but keeps the flag true; a third call with
            /// any other id sets it back to false.
            /// </summary>
            public void SetCallerAppID(string callerAppID)
            {
                CallerAppID = callerAppID;
                if (IsLaunchedByCSFS && callerAppID == "com.quavilor.tv.mycontents")
                {
                    ArtLog.E("Ignore mycontents deeplink case");
                    return;
                }
                ArtLog.E("Caller app id : " + callerAppID + ", csfs id : com.quavilor.tv.home.art");
                IsLaunchedByCSFS = callerAppID == "com.quavilor.tv.home.art";
            }

            /// <summary>
            /// Sticky flag: once an "artboot" launch mode has been seen, later calls with other
            /// modes cannot clear it; only Reset can.
            /// </summary>
            public void SetLaunchMode(string launchMode)
            {
                if (IsArtBoot)
                {
                    return;
                }
                IsArtBoot = launchMode == LaunchModeArtBoot;
            }

            public void Reset()
            {
                IsLaunchedByCSFS = false;
                IsArtBoot = false;
                CallerAppID = string.Empty;
            }
        }

        /// <summary>
        /// Defines which entrance types count as landing pages. IsSupportLandingType and
        /// ShowLandingPage both look a type up here; a type missing from the table gets no specific
        /// view, and ShowLandingPage shows the generic popup instead. FreeTrialMembership is
        /// present, so it counts as supported, yet LandingSpecificPage creates no view for it.
        /// </summary>
        internal static Dictionary<EntranceType, ViewTypes> LandingPageDic = new Dictionary<EntranceType, ViewTypes>
        {
            { EntranceType.Grid, ViewTypes.Grid },
            { EntranceType.Bookmark, ViewTypes.Folder },
            { EntranceType.HowToPhoto, ViewTypes.HowToPhoto },
            { EntranceType.HowToBackground, ViewTypes.HowToBackground },
            { EntranceType.HowToRoutine, ViewTypes.HowToRoutine },
            { EntranceType.HowToShadow, ViewTypes.HowToShadow },
            { EntranceType.BLMarkerLeft, ViewTypes.BLMarkerLeft},
            { EntranceType.BLMarkerRight, ViewTypes.BLMarkerRight},
            { EntranceType.BLMarkerUp, ViewTypes.BLMarkerUp},
            { EntranceType.AutoWallpaper, ViewTypes.AutoWallpaperPrepare },
            { EntranceType.ContentDetail, ViewTypes.ContentDetail},
            { EntranceType.PartnerDetail, ViewTypes.PartnerDetail},
            { EntranceType.ExhibitionDetail, ViewTypes.LimitedExhibitionDetail},
            { EntranceType.AmbientContentDetail, ViewTypes.AmbientContentDetail},
            { EntranceType.Membership, ViewTypes.Membership},
            { EntranceType.ManageMembership, ViewTypes.ManageMembership},
            { EntranceType.FreeTrialMembership, ViewTypes.FreeTrialMembership}
        };

        public ISignalSubscriber TvsSignalSubscriber;
        /// <summary>
        /// Last non-active source state seen while watching the source vconf key in tlog mode.
        /// NotUse means no state has been recorded yet. SourceStateChagedCallback reads it to
        /// decide whether to launch the viewer app.
        /// </summary>
        private SourceStateType currentSourceState = SourceStateType.NotUse;
        /// <summary>
        /// Pending entrance recorded by the StartWith methods while the window is not yet resumed.
        /// IsNeedBG, IsFullContentEntranceType, IsSupportLandingType and ResumeLifeStyleMode read
        /// it. ResumeLifeStyleMode sets it back to null at its end, so a null value means a plain
        /// return with no new entrance.
        /// </summary>
        private EntranceInfo entInfo;
        /// <summary>
        /// One-shot 2000 ms timer created by PlayExitTimer; at most one exists at a time because
        /// each new one replaces the previous one.
        /// </summary>
        private NUI.Timer exitTimer;
        /// <summary>
        /// One-shot timer created at the end of ResumeLifeStyleMode; when it fires, it hides the
        /// black window that the resume path showed.
        /// </summary>
        private NUI.Timer timerDelayBrowserEnt;

        /// <summary>
        /// Compared by CheckExitTimer with the duration it is given; the exit timer starts only
        /// when the two are equal.
        /// </summary>
        public BgServivalDuration ServivalDu { get; set; }

        /// <summary>The main control the app made (the Bixby actions reach it here).</summary>
        public static MainControl Instance { get; private set; }

        /// <summary>Leaves art mode for the TV's home at once (a user exit, focus on the home's default).</summary>
        public void ToHomeDirect()
        {
            // The exit is sent as an event to the channel registered for MainControl, so it is
            // handled through OnMainControlEvent and EventHandlerDic rather than directly here.
            UIEventManager.Instance.SendEvent(new ExitEventArgs(ScreenManagerAmbientappTerminateReason.SCREEN_MANAGER_AMBIENTAPP_TERMINATE_REASON_USER_EXIT, ExitType.DefaultFocus), typeof(MainControl), true);
        }

        /// <summary>
        /// Each constructed instance replaces the static Instance, so the most recently built
        /// control is the one reached from outside. It also subscribes OnMainControlEvent to UI
        /// events addressed to this type.
        /// </summary>
        public MainControl()
        {
            Instance = this;
            ArtLog.I("Main Layout Constructor+");
            UIEventManager.Instance.RegisterUIEvent(this.GetType(), OnMainControlEvent);
        }

        /// <summary>
        /// The finalizer clears the shared MainControlData.ReturnData and removes the event
        /// subscription made in the constructor.
        /// </summary>
        ~MainControl()
        {
            MainControlData.ReturnData = null;
            UIEventManager.Instance.UnRegisterUIEvent(this.GetType(), OnMainControlEvent);
        }

        /// <summary>
        /// Starts a slideshow of one category. It validates the category, diverts to the free-trial
        /// path when needed, stores the requested shuffle mode and interval only when they differ
        /// from the current settings, and then starts playback.
        /// </summary>
        public void StartWithSlideShow(EntranceInfo entInfo, string categoryID, int interval, string mobileMessage, string type)
        {
            // Set before any branch, so the toast flag is raised even when the category turns out
            // to be invalid.
            MainControlData.IsNeededToastShow = true;
            // The entrance is kept only while the window is not resumed, so that the later resume
            // path can act on it; when the window is already resumed, the stored field is left as
            // it is.
            if (!WindowControl.Instance.IsResumed)
            {
                this.entInfo = entInfo;
            }
            DataManagement.Category category;
            // Three failures end the request the same way: the lookup fails, it returns null, or
            // the category has zero content. In each case an error popup with a background is
            // shown and the window is raised so the popup is visible; no settings are changed.
            if(!DataAPI.GetCategoryItem(out category, categoryID) || category == null || category.NumOfContent == 0)
            {
                ArtLog.E("invalid category " + categoryID);
                UnExpectedErrorPopup p = new UnExpectedErrorPopup(true, ErrorDefine.ErrorType.InvalidSlideshowCategory);
                p.UseBackground = true;
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, p));
                WindowControl.Instance.RaiseMainWindow(true);
                return;
            }

            RequestFullScreenType requestType = RequestFullScreenType.SlideShow;
            // An empty or null mobile message means the app itself asked; otherwise the request is
            // treated as a mobile one. The message is stored under "mobileResponse" in every case,
            // even when it is null.
            FullScreenRequester requester = string.IsNullOrEmpty(mobileMessage) ? FullScreenRequester.App : FullScreenRequester.Mobile;
            Dictionary<string, string> deliveredExtraData = new Dictionary<string, string>() { { "mobileResponse", mobileMessage } };
            // The free-trial check uses a request built without the interval. When a trial is
            // needed and the window is not resumed, the caller's entrance is retyped to
            // FreeTrialMembership and stored. No slideshow starts, and the window is only
            // pre-raised on this path.
            if (UIUtil.CheckNeedAutoFreeTrial(new RequestFullScreen(category, null, requester, requestType, null, deliveredExtraData)))
            {
                ArtLog.E("Need Auto Free Trial");
                if (!WindowControl.Instance.IsResumed)
                {
                    entInfo.EntType = EntranceType.FreeTrialMembership;
                    this.entInfo = entInfo;
                    WindowControl.Instance.PreRaiseMainWindow();
                }
            }
            else
            {
                WindowControl.Instance.PreRaiseMainWindow();
                SlideShowType currType = default(SlideShowType);
                DataAPI.GetSlideShowType(out currType);
                // Maps the type text to a mode: "shuffleslideshow" gives Shuffled, "slideshow"
                // gives Ordered, and anything else keeps the current mode, so no command is sent.
                // Example: "slideshow" while the current mode is Shuffled sends a command that
                // sets Ordered.
                SlideShowType newType = type == "shuffleslideshow" ? SlideShowType.Shuffled : (type == "slideshow" ? SlideShowType.Ordered : currType);
                if (newType != currType)
                {
                    CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetSlideShowTypeCommand(newType));
                }
                int curInterval;
                DataAPI.GetSlideShowInterval(out curInterval);
                // The setting is saved only when it changes, but the request passed to
                // StartSlideShow always carries the requested interval.
                if (interval != curInterval)
                {
                    CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetSlideShowIntervalCommand(interval));
                }
                ContentControl.Instance.StartSlideShow(new RequestFullScreen(category, null, requester, requestType, null, deliveredExtraData, interval), newType);
                WindowControl.Instance.RaiseMainWindow(true);
            }
        }

        /// <summary>
        /// Launches the most recent content. A null entrance defaults to FullArt. A "coldboot" or
        /// "instanton" command launches at once without a pre-raise; any other command, including
        /// none, pre-raises and defers the launch.
        /// </summary>
        public void StartWithLaunchLatestContent(EntranceInfo entInfo, FullScreenRequester requester = FullScreenRequester.App, object extraData = null)
        {
            if(entInfo == null)
            {
                entInfo = new EntranceInfo(EntranceType.FullArt, null, null, null);
            }
            MainControlData.IsNeededToastShow = true;
            ArtLog.E(string.Format("Launch latest content. category : {0}, content : {1}, RequesterType: {2} , IsResumed : {3}", entInfo.CategoryInfo?.CategoryID, entInfo.ContentInfo?.ContentID, requester, WindowControl.Instance.IsResumed));

            // Stays true unless extraData is the string "coldboot" or "instanton". Its final value
            // is also what gets passed to RaiseMainWindow at the end of the method.
            bool preRaise = true;


            string cmd = extraData as string;
            if (cmd != null)
            {
                if (cmd.Equals("coldboot") || cmd.Equals("instanton"))
                {
                    preRaise = false;
                }
                else
                {
                    WindowControl.Instance.PreRaiseMainWindow();
                }
            }
            else
            {
                WindowControl.Instance.PreRaiseMainWindow();
            }

            // When the window is already resumed, the ambient black window is hidden before new
            // content is shown.
            if (WindowControl.Instance.IsResumed)
            {
                ArtLog.E("Hide AmbientBlack wind");
                DataAPI.SetScreenManagerWind(false);
            }

            // Disclaimer gate: outside the Ambient lifestyle type, a disclaimer that has not been
            // agreed shows the TnC nudge when that capability exists, and the in-app agreement
            // popup otherwise. No content is launched, but the window is still raised at the end.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Ambient && !VconfKeyUtil.IsDisclaimerAgreed())
            {
                if (LifestyleCapability.Instance.IsCapabilityAvaliable(CapabilityType.Nudge))
                {
                    ExApplicationControl.LaunchNudgePopup(ExApplicationControl.NudgeType.TnC);
                }
                else
                {
                    ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new DisclaimerAgreementPopup()));
                }
            }
            else
            {
                if (!WindowControl.Instance.IsResumed)
                {
                    this.entInfo = entInfo;
                }

                bool isRoutineMode;
                // Routine mode wins only when the vconf flag is set and a routine is available.
                // Only the "instanton" command is passed on to the routine; any other command is
                // replaced with null.
                VconfKeyUtil.GetVconfBool("db/ambientscreen/routinemode", out isRoutineMode);
                if (isRoutineMode && AmbientRoutineControl.Instance.GetAvailableRoutine(true) != null)
                {
                    ArtLog.E("Launch Routine Content");
                    string launchCmd = extraData as string;
                    string routineCmd = launchCmd != null && launchCmd.Equals("instanton") ? launchCmd : null;
                    AmbientRoutineControl.Instance.UpdateRoutineStatus(false, true, entInfo, routineCmd);
                }
                else if (!preRaise)
                {
                    ContentControl.Instance.LaunchLatestContent(extraData, entInfo.EntType, requester);
                }
                else
                {
                    FSEventManager.Send((FSEventManager.Priority ob) =>
                    {
                        ContentControl.Instance.LaunchLatestContent(extraData, entInfo.EntType, requester);
                    }, default(FSEventManager.Priority), FSEventManager.Priority.Middle);
                }
            }

            // Reached on every path of this method, including the disclaimer path, so the window
            // is always raised.
            WindowControl.Instance.RaiseMainWindow(preRaise);
        }

        /// <summary>
        /// Launches one specific content item. It stops early for a free trial, an unagreed
        /// disclaimer, missing permission or a rejected mobile preview, applies tlog mode when
        /// needed, and launches immediately or on the next main-loop cycle depending on whether the
        /// window is resumed.
        /// </summary>
        public void StartWithLaunchContent(EntranceInfo entInfo, RequestFullScreen info)
        {
            // Without content there is nothing to launch; the method logs an exception and returns
            // without raising the window.
            if(info == null || info.Content == null)
            {
                ArtLog.Exception(new Exception("info or info.Content is null"));
                return;
            }

            MainControlData.IsNeededToastShow = true;
            ArtLog.E(string.Format("Launch content. category : {0}, content : {1}, Requester:{2}, RequestType:{3}", info.Category?.CategoryID, info.Content.ContentID, info.Requester, info.Type));
            // On the free-trial path the method returns before the final RaiseMainWindow, so the
            // window is at most pre-raised here.
            if (UIUtil.CheckNeedAutoFreeTrial(info))
            {
                ArtLog.E("Need Auto Free Trial");
                if (!WindowControl.Instance.IsResumed)
                {
                    entInfo.EntType = EntranceType.FreeTrialMembership;
                    this.entInfo = entInfo;
                    WindowControl.Instance.PreRaiseMainWindow();
                }
                return;
            }
            else
            {
                if(SystemInfoUtil.LifeStyleType != LifeStyleTypes.Ambient && !VconfKeyUtil.IsDisclaimerAgreed())
                {
                    if (LifestyleCapability.Instance.IsCapabilityAvaliable(CapabilityType.Nudge))
                    {
                        ExApplicationControl.LaunchNudgePopup(ExApplicationControl.NudgeType.TnC);
                    }
                    else
                    {
                        ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new DisclaimerAgreementPopup()));
                    }
                }
                else
                {
                    if (!WindowControl.Instance.IsResumed)
                    {
                        this.entInfo = entInfo;
                    }

                    // A preview request without a category gets the content's default category. If
                    // none is found, BoostControl is stopped and the method returns without
                    // raising the window.
                    if (info.Category == null && info.IsPreviewType())
                    {
                        DataAPI.GetDefaultCategory(out Category category, info.Content.ContentID, false);
                        if (category == null)
                        {
                            ArtLog.E("failed to get default category");
                            BoostControl.Instance.Stop();
                            return;
                        }
                        ArtLog.E("default category : " + category.CategoryID);
                        info.Category = category;
                    }              

                    // Requests that do not come from mobile must have full-screen permission;
                    // without it they are redirected to a detail page, AmbientContentDetail for
                    // ambient content and ContentDetail otherwise. Mobile requests skip that check
                    // but are refused while a preview is showing, and any "mobileError" in the
                    // extra data is sent back to the IoT server.
                    if (info.Requester != FullScreenRequester.Mobile)
                    {
                        if (!DataAPI.HasPermissionFullScreen(info.Content, info.Category, info.IsSlideShowType()))
                        {
                            ArtLog.E("preview case art");
                            EntranceType type = info.Content.IsAmbientContentType() ? EntranceType.AmbientContentDetail : EntranceType.ContentDetail;
                            StartWithLaunchBrowser(new EntranceInfo(type, info.Category, info.Content, null));
                            return;
                        }
                    }
                    else
                    {
                        bool isPreview = ContentControl.Instance.IsPreviewStatus();
                        ArtLog.E(string.Format("Preview status : {0}", isPreview));
                        if (isPreview)
                        {
                            ArtLog.E("Invalid preview request");
                            Dictionary<string, string> extraData = info.ExtraData as Dictionary<string, string>;
                            string mobileError;
                            if (extraData != null && extraData.TryGetValue("mobileError", out mobileError))
                            {
                                DataAPI.SendIoTServerMessage(mobileError);
                            }
                            return;
                        }
                    }

                    // The window is pre-raised only after every rejection check has passed.
                    WindowControl.Instance.PreRaiseMainWindow();

                    // Content with a "tlog" attribute is forced into uneditable tlog mode. A new
                    // extra-data dictionary is created when there is none; an existing dictionary
                    // gets "mode" only if it has no "mode" key yet. The entrance is marked
                    // Uneditable in all cases. If an existing dictionary already holds a different
                    // mode, the block below does not run.
                    if(info.Content?.Attribute?.Contains("tlog") == true)
                    {
                        ArtLog.E("Content is Tlog Content");
                        if(info.ExtraData == null)
                        {
                            info.ExtraData = new Dictionary<string, string> { { "mode",  "uneditable_tlog" }};
                        }
                        else
                        {
                            var contains = info.ExtraData as Dictionary<string, string>;
                            if (contains != null && !contains.ContainsKey("mode"))
                            {
                                contains.Add("mode", "uneditable_tlog");
                            }
                        }
                        entInfo.EntType = EntranceType.Uneditable;
                    }

                    var items = info.ExtraData as Dictionary<string, string>;
                    string mode;
                    if (items != null)
                    {
                        // The stored tlog cycle is rewritten to keep its enter reason and set the
                        // exit to HomeButton. Missing or invalid JSON, or an enter value outside
                        // TlogEnterByTypes, goes to the catch block, which writes BixPolicyChanged
                        // and HomeButton instead.
                        if (items.TryGetValue("mode", out mode) && mode.Equals("uneditable_tlog"))
                        {
                            ArtLog.E("Tlog Mode");
                            try
                            {
                                string tlogContent;
                                VconfKeyUtil.GetVconfString("db/lifestyle/tlog_content_cycle", out tlogContent);
                                TlogContentCycleInfo cycleInfo = JsonConvert.DeserializeObject<TlogContentCycleInfo>(tlogContent);
                                int enter;
                                if (cycleInfo != null && NumericUtil.TryParse(cycleInfo.Enter, out enter) && Enum.IsDefined(typeof(TlogEnterByTypes), enter))
                                {
                                    VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo((TlogEnterByTypes)enter, TlogExitByTypes.HomeButton));
                                }
                                else
                                {
                                    throw (new Exception("Invalid enter value"));
                                }
                            }
                            catch (Exception e)
                            {
                                ArtLog.E("vconf is wrong . initialize vconf key. enter 2, exit 5 . exception : " + e.Message);
                                VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo(TlogEnterByTypes.BixPolicyChanged, TlogExitByTypes.HomeButton));
                            }

                            // All keys are grabbed for tlog mode before the input source is
                            // checked.
                            KeyUtil.GrabAllKeys();

                            // Reads the current TV source and maps it to its vconf key. When that
                            // key exists and the source is not Active, the state is recorded and a
                            // change callback is registered, so SourceStateChagedCallback can
                            // react when the source becomes active.
                            Source tvSource = Source.None;
                            using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Current, 0))
                            {
                                sourceControl.GetCurrentSourceInfo(ref tvSource);
                            }
                            ConvertSourceToVconfKey(tvSource, out string vconfKey);
                            ArtLog.E(String.Format(" source : {0}", tvSource));
                            if (!string.IsNullOrEmpty(vconfKey))
                            {
                                int state;
                                Vconf.GetInt(vconfKey, out state);
                                ArtLog.E(String.Format(" source state : {0}", state));
                                if ((SourceStateType)state != SourceStateType.Active)
                                {
                                    currentSourceState = (SourceStateType)state;
                                    Vconf.NotifyKeyChanged(vconfKey, SourceStateChagedCallback, IntPtr.Zero);
                                }
                            }
                        }
                    }

                    // When the window is resumed, content launches now. Otherwise the launch is
                    // posted to the main context, so it runs on a later loop cycle, after the
                    // RaiseMainWindow call below.
                    if (WindowControl.Instance.IsResumed)
                    {
                        ContentControl.Instance.LaunchContent(info);
                    }
                    else
                    {
                        MainThreadUtil.MainContext.Post(delegate {
                            ArtLog.E("Launch Content at next cycle");
                            ContentControl.Instance.LaunchContent(info);
                        }, null);
                    }
                }
            }

            WindowControl.Instance.RaiseMainWindow(true);
        }

        /// <summary>
        /// In hotel browser-disable mode, any browser entrance falls back to launching the latest
        /// content as FullArt.
        /// </summary>
        public void StartWithLaunchBrowser(EntranceInfo entInfo)
        {
            if (HotelUtil.IsHotelBrowserDisableMode())
            {
                ArtLog.E("hotel browser disable mode");
                StartWithLaunchLatestContent(new EntranceInfo(EntranceType.FullArt, null, null, null));
                return;
            }
            if (!WindowControl.Instance.IsResumed)
            {
                this.entInfo = entInfo;
            }

            WindowControl.Instance.PreRaiseMainWindow();
            // The landing page is shown at once only when the window is resumed and the lifestyle
            // type is not Ambient. Otherwise it is queued through FSEventManager; the queued call
            // uses the parameter, not the field.
            if (WindowControl.Instance.IsResumed && SystemInfoUtil.LifeStyleType != LifeStyleTypes.Ambient)
            {
                ShowLandingPage(entInfo);
            }
            else
            {
                FSEventManager.Send((FSEventManager.Object ob) =>
                {
                    ShowLandingPage(entInfo);
                }, null, FSEventManager.Priority.Middle);
            }
        }

        /// <summary>
        /// The entrance is stored unconditionally, unlike the other StartWith methods. The window
        /// is raised only when it is not resumed; the Migration branch of ResumeLifeStyleMode then
        /// creates the loading view.
        /// </summary>
        public void StartWithLaunchMigrationLoading(EntranceInfo entInfo)
        {
            this.entInfo = entInfo;
            if (!WindowControl.Instance.IsResumed)
            {
                WindowControl.Instance.RaiseMainWindow(true);
            }
        }

        /// <summary>
        /// Acts only while a Migration loading view is current. It launches the latest content
        /// first and then sends the migration-done notification.
        /// </summary>
        public void MigrationDone()
        {
            LoadingInfo loadingInfo;
            if (ViewControl.Instance.GetLoadingInfo(out loadingInfo) && loadingInfo.LoadingType == LoadingTypes.Migration)
            {
                StartWithLaunchLatestContent(new EntranceInfo(EntranceType.FullArt, null, null, null));
                NotificationControl.ShowNotifcation(NotificationControl.NotificationType.SendMigrationDone);
            }
        }

        /// <summary>
        /// Marks the routine's latest-content start and updates the routine status with the "noti"
        /// command before the window is raised.
        /// </summary>
        public void StartWithNotification(EntranceInfo entInfo)
        {
            ArtLog.E("StartWithNotification");
            if (!WindowControl.Instance.IsResumed)
            {
                this.entInfo = entInfo;
            }
            AmbientRoutineControl.Instance.UpdateLatestContentStartDate(false);
            AmbientRoutineControl.Instance.UpdateRoutineStatus(false, true, null, "noti");
            WindowControl.Instance.RaiseMainWindow(true);
        }

        /// <summary>
        /// Checks the given entrance, or the stored one when none is given; with neither it returns
        /// false. Otherwise it returns true exactly when the entrance type is a key in
        /// LandingPageDic.
        /// </summary>
        public bool IsSupportLandingType(EntranceInfo entInfo = null)
        {
            EntranceInfo _entInfo = entInfo == null ? this.entInfo : entInfo;
            if (_entInfo == null)
            {
                return false;
            }
            ViewTypes viewType;
            return LandingPageDic.TryGetValue(_entInfo.EntType, out viewType);
        }

        /// <summary>
        /// Only launches the external FTE app with the deep-link id as LaunchType; it does not
        /// touch entInfo or the windows.
        /// </summary>
        public void StartWithLaunchFTE(EntranceInfo entInfo)
        {
            ArtLog.E("id : " + entInfo.DeepLinkInfo.ID);
            var args = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("LaunchType", entInfo.DeepLinkInfo.ID)
            };
            ExApplicationControl.LaunchApp("com.quavilor.tv.ambientfte", args);
        }

        /// <summary>
        /// The entrance is stored before the deep-link check, so an entrance without deep-link info
        /// can stay stored after the early return. Current content is terminated. If the window is
        /// not resumed it is raised, and the VideoPlayer branch of ResumeLifeStyleMode creates the
        /// view; if it is resumed, the view is created here.
        /// </summary>
        public void StartWithVideoPlayer(EntranceInfo entInfo)
        {
            ArtLog.E("StartWithVideoPlayer");

            if (!WindowControl.Instance.IsResumed)
            {
                this.entInfo = entInfo;
            }

            if (entInfo?.DeepLinkInfo == null)
            {
                ArtLog.E("video player info is WRONG WRONG WRONG WRONG WRONG !!!!!!!!!!!! ");
                return;
            }

            ContentControl.Instance.TerminateContent(false);

            if (!WindowControl.Instance.IsResumed)
            {
                WindowControl.Instance.RaiseMainWindow(true);
            }
            else
            {
                ViewControl.Instance.CreateView(new FullScreenVideoViewInfo(ViewTypes.FullScreenVideo, null, null, entInfo.DeepLinkInfo));
            }
        }

        /// <summary>
        /// Generic entrance: the entrance is stored only while the window is not resumed, and the
        /// window is always raised.
        /// </summary>
        public void Start(EntranceInfo entInfo)
        {
            if (!WindowControl.Instance.IsResumed)
            {
                this.entInfo = entInfo;
            }

            WindowControl.Instance.RaiseMainWindow(true);
        }

        /// <summary>
        /// The exit timer starts only when the app is in Background status and ServivalDu equals
        /// the given duration.
        /// </summary>
        public void CheckExitTimer(BgServivalDuration duration)
        {
            ArtLog.E("Check Lifestyle ExitTimer");
            AppUIStatus currUi = DataAPI.GetUIStatus();
            ArtLog.E(string.Format(" Status : {0} , servival Duration :{1} , param duration : {2}", currUi, ServivalDu, duration));
            if (currUi == AppUIStatus.Background && ServivalDu.Equals(duration))
            {
                PlayExitTimer();
            }
        }

        /// <summary>
        /// Replaces any running exit timer with a new 2000 ms one. When it fires it stops itself,
        /// checks the UI status again, and exits the app only if it is still Background; returning
        /// false makes it fire once.
        /// </summary>
        private void PlayExitTimer()
        {
            ArtLog.E("Exit Lifestyle App by ExitTimer");
            if (exitTimer != null)
            {
                exitTimer.Stop();
                exitTimer.Dispose();
                exitTimer = null;
            }
            exitTimer = new NUI.Timer(2000);
            exitTimer.Tick += (object ev, NUI.Timer.TickEventArgs arg) =>
            {
                ArtLog.E(" Exit Ambient At Lite Model ");
                StopExitTimer();
                AppUIStatus currUi = DataAPI.GetUIStatus();
                ArtLog.E(string.Format(" Status : {0} ", currUi));
                if (currUi == AppUIStatus.Background)
                {
                    Apps.Application.Current.Exit();
                }
                return false;
            };
            exitTimer.Start();
        }

        /// <summary>
        /// Safe to call when no timer exists; it is also called from the timer's own tick.
        /// </summary>
        public void StopExitTimer()
        {
            if (exitTimer != null)
            {
                exitTimer.Stop();
                exitTimer.Dispose();
                exitTimer = null;
            }
        }

        /**
         * Resume from LifeStyle Mode
         */
        public void ResumeLifeStyleMode()
        {
            // Default delay in ms before the black window is hidden. Branches that end with a view
            // on screen shorten it to 1000.
            int timerDuration = 3000;
            ServerSyncType type = default(ServerSyncType);

            // The disclaimer gate returns before anything else, so entInfo stays set, no delay
            // timer is created, and ReturnableContentType is not reset.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Ambient && !VconfKeyUtil.IsDisclaimerAgreed())
            {
                if (LifestyleCapability.Instance.IsCapabilityAvaliable(CapabilityType.Nudge))
                {
                    ExApplicationControl.LaunchNudgePopup(ExApplicationControl.NudgeType.TnC);
                }
                else
                {
                    ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new DisclaimerAgreementPopup()));
                }
                return;
            }

            // With no visible focused view, work is done only for a plain return: Background
            // status with no pending entrance. Content is relaunched when the returnable type was
            // Content or no stackable view exists. If stackable views exist, the returnable view
            // is shown and the delay drops to 1000 ms.
            if (!ViewControl.Instance.IsVisibleFocusedViewExist())
            {
                if (DataAPI.GetUIStatus() == AppUIStatus.Background && entInfo == null)
                {
                    BlackWindowControl.Instance.ShowBlackWind(TransitionType.EnterBlack);
                    if (ContentControl.ReturnableContentType == ReturnableContentType.Content || !ViewControl.Instance.IsStackableViewExist())
                    {
                        Dictionary<string, string> data = new Dictionary<string, string>() { { LaunchContentExtraData.ViewControlDataType, LaunchContentExtraData.NotHandleViewControl } };
                        ContentControl.Instance.LaunchLatestContent(data, EntranceType.FullArt);
                    }
                    if (ViewControl.Instance.IsStackableViewExist())
                    {
                        timerDuration = 1000;
                        ViewControl.Instance.ShowReturnableView();
                    }
                }
            }
            else
            {
                // With a visible focused view, the top view's timeout restarts unless it is
                // timeless. On a plain return, content is relaunched if it was returnable content;
                // otherwise the view case keeps 1000 ms. The returnable view is shown either way.
                ViewBase topView = ViewControl.Instance.GetTopVisibleViewBase();
                if (topView != null && !topView.GetViewInfo().IsTimelessView)
                {
                    ArtLog.E(String.Format("[{0}] Reset Timeout Timer", topView.GetViewType()));
                    topView.ResetTimeout();
                }
                if (entInfo == null)
                {
                    BlackWindowControl.Instance.ShowBlackWind(TransitionType.EnterBlack);
                    if (ContentControl.ReturnableContentType == ReturnableContentType.Content)
                    {
                        Dictionary<string, string> data = new Dictionary<string, string>() { { LaunchContentExtraData.ViewControlDataType, LaunchContentExtraData.NotHandleViewControl } };
                        ContentControl.Instance.LaunchLatestContent(data, EntranceType.FullArt);
                    }
                    else
                    {
                        ArtLog.E(" Show View Case ");
                        timerDuration = 1000;
                    }
                    ViewControl.Instance.ShowReturnableView();
                }
            }
            // Cleared so that the next resume starts without a remembered returnable type.
            ContentControl.ReturnableContentType = ReturnableContentType.None;

            // In Ambient mode a background is wanted only for ambient-type content, taken from the
            // entrance or, when the entrance has no content, from the saved full screen without a
            // validation check. Entrance content that is not ambient leaves needBg false.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Ambient)
            {
                bool needBg = false;
                Content content = null;
                if (entInfo?.ContentInfo?.IsAmbientContentType() == true)
                {
                    ArtLog.E("ambient type");
                    content = entInfo.ContentInfo;
                    needBg = true;
                }
                else if(entInfo == null || entInfo?.ContentInfo == null)
                {
                    DataAPI.GetFullScreenInfoWithoutValidationCheck(out SaveFullScreen save);
                    ArtLog.E(string.Format("entInfo : {0}, {1}, latest content({2}) isAmbient : {3}", entInfo?.EntType, entInfo?.ContentInfo?.ContentID, save?.Content?.ContentID, save?.Content?.IsAmbientContentType()));
                    if (save != null && save.Content?.IsAmbientContentType() == true)
                    {
                        ArtLog.E("ambient type");
                        content = save.Content;
                        needBg = true;
                    }
                }

                if (needBg && IsNeedBG())
                {
                    HandleSubwindowResume(content);
                }
                else
                {
                    WindowControl.Instance.ShowSubWindow();
                    DataAPI.SetScreenManagerWind(false);
                    if (ViewControl.Instance.IsVisibleFullViewExist())
                    {
                        timerDuration = 1000;
                    }
                }
            }
            else
            {
                // Outside Ambient mode the validated saved full screen decides: any saved content
                // may use the wallpaper path if IsNeedBG agrees.
                DataAPI.GetFullScreenInfo(out SaveFullScreen save);
                ArtLog.E(string.Format("entInfo : {0}, {1}, latest content({2}) isAmbient : {3}", entInfo?.EntType, entInfo?.ContentInfo?.ContentID, save?.Content?.ContentID, save?.Content?.IsAmbientContentType()));

                if (save?.Content != null && IsNeedBG())
                {
                    HandleSubwindowResume(save.Content);
                }
                else
                {
                    WindowControl.Instance.ShowSubWindow();
                    DataAPI.SetScreenManagerWind(false);
                    if (ViewControl.Instance.IsVisibleFullViewExist())
                    {
                        timerDuration = 1000;
                    }
                }
            }

            // Full-content entrances set the Full UI status. Invalid shows an error popup.
            // Migration and VideoPlayer create their views. A null entrance keeps the 3000 ms
            // default. Every other type shortens the delay to 1000 ms.
            if (entInfo?.EntType == EntranceType.FullArt || entInfo?.EntType == EntranceType.Recent || entInfo?.EntType == EntranceType.Routine
                || entInfo?.EntType == EntranceType.Uneditable)
            {
                DataAPI.SetUIStatus(AppUIStatus.Full, false);
            }
            else if (entInfo?.EntType == EntranceType.Invalid)
            {
                ArtLog.E("invalid entrance type");
                UnExpectedErrorPopup p = new UnExpectedErrorPopup(true, entInfo.ErrorType);
                p.UseBackground = true;
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, p));
            }
            else if(entInfo?.EntType == EntranceType.Migration)
            {
                ViewControl.Instance.CreateView(new LoadingViewInfo(ViewTypes.Loading, null, null, new LoadingInfo { LoadingType = LoadingTypes.Migration, BackgroundType = LoadingBackgroundTypes.LifestyleBG, BlockKey = true }));
                timerDuration = 1000;
            }
            else if(entInfo?.EntType == EntranceType.VideoPlayer)
            {
                ViewControl.Instance.CreateView(new FullScreenVideoViewInfo(ViewTypes.FullScreenVideo, null, null, entInfo.DeepLinkInfo));
                timerDuration = 1000;
            }
            else if (entInfo == null)
            {
                ArtLog.E(" Show Default Case ");
            }
            else
            {
                timerDuration = 1000;
            }

            // While the browser is up and a full or first content load is syncing, a key-blocking
            // loading view with a timeout of 60 is shown, unless a Loading view is already on top.
            if (DataAPI.GetUIStatus() == AppUIStatus.Browser && DataAPI.IsServerSyncState(out type))
            {
                ViewBase topView = ViewControl.Instance.GetCurrentView();
                ArtLog.E(string.Format("syncType : {0} , current View : {1}",type, topView?.GetViewType()));
                if (topView != null && topView.GetViewType() != ViewTypes.Loading)
                {
                    if (type == ServerSyncType.LoadFullContent || type == ServerSyncType.LoadFirstContent)
                    {
                        LoadingInfo loadingInfo = new LoadingInfo { LoadingType = LoadingTypes.Loading, Timeout = 60, BlockKey = true };
                        ViewControl.Instance.CreateView(new LoadingViewInfo(ViewTypes.Loading, null, null, loadingInfo));
                    }
                }
            }
            // The delay timer is rebuilt on every resume, so repeated resumes never leave two of
            // them running.
            DestroyTimerDelayBrowserEnt();
            ArtLog.E(string.Format("DelayBrowserEnt duration : {0} ms", timerDuration));
            timerDelayBrowserEnt = new NUI.Timer((uint)timerDuration);
            timerDelayBrowserEnt.Tick += OnTimerDelayBrowserEntTick;
            timerDelayBrowserEnt.Start();

            // IsSupportLandingType() reads the stored entInfo, which is still set at this point.
            // The scaler release and picture setting are queued rather than run here.
            if (entInfo != null && IsSupportLandingType())
            {
                FSEventManager.Send((FSEventManager.Object ob) =>
                {
                    DataAPI.ReleaseMainScaler();
                    DataAPI.SetArtPictureSettting(AppUIStatus.Full, false, false);
                }, null, FSEventManager.Priority.Middle);
                                
            }
            // Clearing the entrance marks it as consumed; until the next StartWith call, resumes
            // are handled as plain returns.
            entInfo = null;
        }

        void DestroyTimerDelayBrowserEnt()
        {
            if (timerDelayBrowserEnt != null)
            {
                timerDelayBrowserEnt.Stop();
                timerDelayBrowserEnt.Dispose();
                timerDelayBrowserEnt = null;
            }
        }
        /// <summary>
        /// Hides the black window only if it is still the EnterBlack type, then disposes the timer;
        /// returning false also stops repeats.
        /// </summary>
        private bool OnTimerDelayBrowserEntTick(object source, NUI.Timer.TickEventArgs e)
        {
            ArtLog.E(string.Format("timer fired. cur anim status : {0}, cur wind type : {1}", BlackWindowControl.Instance.CurAnimStatus, BlackWindowControl.Instance.CurWindType));
            if (BlackWindowControl.Instance.CurWindType == TransitionType.EnterBlack)
            {
                BlackWindowControl.Instance.HideBlackWind();
            }

            DestroyTimerDelayBrowserEnt();
            return false;
        }

        /// <summary>
        /// Creates the view for one landing type and returns whether the generic popup should
        /// follow it. A null entrance returns true.
        /// </summary>
        private bool LandingSpecificPage(EntranceInfo entInfo, ViewTypes viewType)
        {
            if (entInfo == null)
            {
                ArtLog.E("entInfo is null");
                return true;
            }

            ArtLog.I(string.Format("entInfo.EntType({0}), viewType({1})", entInfo.EntType, viewType));

            bool isShowPopup = true;

            switch (entInfo.EntType)
            {
                case EntranceType.Grid:
                    // For Grid the popup is suppressed when the category needs no disclaimer
                    // agreement check.
                    if (!DataAPI.IsNeededDisclaimerAgreementCheck(entInfo.CategoryInfo?.CategoryID))
                    {
                        isShowPopup = false;
                    }
                    ViewControl.Instance.CreateView(new GridViewInfo(viewType, entInfo.CategoryInfo, null, null));
                    break;
                case EntranceType.Bookmark:
                    ViewControl.Instance.CreateView(new FolderViewInfo(viewType, entInfo.CategoryInfo, null, null));
                    break;
                case EntranceType.HowToPhoto:
                case EntranceType.HowToBackground:
                case EntranceType.HowToRoutine:
                case EntranceType.HowToShadow:
                    isShowPopup = false;
                    ViewControl.Instance.CreateView(new HowToViewInfo(viewType, null, null, null));
                    break;
                case EntranceType.BLMarkerLeft:
                case EntranceType.BLMarkerRight:
                case EntranceType.BLMarkerUp:
                    isShowPopup = false;
                    ViewControl.Instance.HideBgFrameView();
                    ViewControl.Instance.CreateView(new BLMarkerViewInfo(viewType, null, null, null));
                    // The deep-link Extra is JSON whose "mobileResponse" value is itself JSON
                    // text. That inner object gets a "stat":"ok" field and is sent back to the IoT
                    // server. Example: an inner object with id 1 is sent back with id 1 and stat
                    // ok. A parse failure is only logged, and the view stays open.
                    try
                    {
                        var obj = JObject.Parse(JObject.Parse(entInfo.DeepLinkInfo.Extra)["mobileResponse"].ToString());
                        obj.Add("stat", "ok");
                        DataAPI.SendIoTServerMessage(obj.ToString());
                    }
                    catch (Exception e)
                    {
                        ArtLog.Exception(e);
                    }
                    break;
                case EntranceType.AutoWallpaper:
                    isShowPopup = false;
                    ViewControl.Instance.HideBgFrameView();
                    ViewControl.Instance.CreateView(new AutoWallpaperPrepareViewInfo(viewType, null, null, null));
                    try
                    {
                        var obj = JObject.Parse(JObject.Parse(entInfo.DeepLinkInfo.Extra)["mobileResponse"].ToString());
                        obj.Add("stat", "ok");
                        DataAPI.SendIoTServerMessage(obj.ToString());
                    }
                    catch (Exception e)
                    {
                        ArtLog.Exception(e);
                    }
                    break;
                case EntranceType.AmbientContentDetail:
                    isShowPopup = false;
                    ViewControl.Instance.CreateView(new AmbientContentDetailViewInfo(viewType, entInfo.CategoryInfo, entInfo.ContentInfo, null));
                    break;
                case EntranceType.ContentDetail:
                case EntranceType.PartnerDetail:
                case EntranceType.ExhibitionDetail:
                    ViewControl.Instance.CreateView(new DetailViewInfo(viewType, entInfo.CategoryInfo, entInfo.ContentInfo, true));
                    break;
                case EntranceType.Membership:
                    ViewControl.Instance.CreateView(new MembershipViewInfo(viewType, entInfo.CategoryInfo, null, null));
                    break;
                case EntranceType.ManageMembership:
                    ViewControl.Instance.CreateView(new ManageMembershipViewInfo(viewType, null, null, null));
                    break;
                // No view is created here and isShowPopup stays true, so only the generic popup
                // appears.
                case EntranceType.FreeTrialMembership:
                    break;
                default:
                    ArtLog.E(string.Format("not support Type({0})", entInfo.EntType));
                    break;
            }
            return isShowPopup;
        }

        /// <summary>
        /// When the background is Normal and no wallpaper path is showing, the proper wallpaper is
        /// shown and the sub-window hidden. Otherwise the sub-window is shown and the ambient black
        /// window hidden. In both cases the video sub-plane is moved to the top.
        /// </summary>
        private void HandleSubwindowResume(Content content)
        {
            if (BGControl.Instance.GetCurrentBGState() == DisplayState.Normal && string.IsNullOrEmpty(BGControl.Instance.ShowingBgPath))
            {
                BGControl.Instance.ShowProperWallpaper(content);
                WindowControl.Instance.HideSubWindow();
            }
            else
            {
                WindowControl.Instance.ShowSubWindow();
                DataAPI.SetScreenManagerWind(false);
            }

            ScreenAPI.ScreenManagerSetVideoPlaneOrder(ScreenManagerVideoPlaneOrder.SubPlaneTop);
        }

        /// <summary>
        /// Acts only in Browser status: the latest content is relaunched as FullArt and all views
        /// are destroyed.
        /// </summary>
        public void HandleLongpressPowerOff()
        {
            ArtLog.E("HandleLongpressPowerOff");
            if (DataAPI.GetUIStatus() == AppUIStatus.Browser)
            {
                ContentControl.Instance.LaunchLatestContent(null, EntranceType.FullArt);
                ViewControl.Instance.DestroyAllView();
            }
        }

        /// <summary>
        /// For full-content entrances, or no entrance, no background is needed while a stackable
        /// video view is on top. Otherwise the saved or entrance content's UseWallPaper flag
        /// decides. Uneditable throws when nothing is saved, returns true when the content's app is
        /// not installed or the lookup throws, and otherwise uses UseWallPaper. All other types
        /// return false.
        /// </summary>
        public bool IsNeedBG()
        {
            ArtLog.E(string.Format("Is NEED BG ? : {0} , {1}", entInfo?.EntType, entInfo?.ContentInfo?.UseWallPaper));
            if (entInfo == null ||
                entInfo?.EntType == EntranceType.FullArt || entInfo?.EntType == EntranceType.Recent || entInfo?.EntType == EntranceType.Routine)
            {
                ViewTypes topView = ViewControl.Instance.GetCurrentView()?.GetViewType() ?? default(ViewTypes);
                if (ViewControl.Instance.IsStackableViewExist() )
                {
                    if (topView == ViewTypes.FullScreenVideo || topView == ViewTypes.FullScreenVideoFinish)
                    {
                        ArtLog.E("View View State ");
                        return false;
                    }
                }
                if ( entInfo == null || entInfo?.ContentInfo == null)
                {
                    DataAPI.GetFullScreenInfo(out SaveFullScreen save);
                    ArtLog.E(" Get FullScreen Info : " + save?.Content?.ContentID);
                    if (save != null && (save.Content?.UseWallPaper ?? false))
                    {
                        ArtLog.E("Need BG");
                        return true;
                    }
                }
                else if (entInfo.ContentInfo?.UseWallPaper ?? false)
                {
                    ArtLog.E("Need BG");
                    return true;
                }
                return false;
            }
            else if (entInfo?.EntType == EntranceType.Uneditable)
            {
                DataAPI.GetFullScreenInfoAtUnEditableMode(out SaveFullScreen save, out bool isMobileAccess);
                if (save == null)
                {
                    throw new Exception("Failed to launch by Uneditable Mode");
                }
                try
                {
                    using (Apps.ApplicationInfo info = Apps.ApplicationManager.GetInstalledApplication(save.Content.AppID))
                    {
                        if( info == null)
                        {
                            ArtLog.I("this app should be installed [" + save.Content.ContentID + "][" + save.Content.AppID + "]");
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    ArtLog.I("this app should be installed [" + save.Content.ContentID + "][" + save.Content.AppID + "]");
                    return true;
                }
                if (save.Content.UseWallPaper)
                {
                    ArtLog.E("Need BG");
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// True for no entrance or for FullArt, Recent and Routine. It mirrors the first condition
        /// in IsNeedBG.
        /// </summary>
        public bool IsFullContentEntranceType()
        {
            bool isFull = false;
            if (entInfo == null ||
                entInfo?.EntType == EntranceType.FullArt || entInfo?.EntType == EntranceType.Recent || entInfo?.EntType == EntranceType.Routine)
            {
                isFull = true;
            }

            ArtLog.E(string.Format("EntranceType : {0} ---> {1}", entInfo?.EntType, isFull));
            return isFull;
        }

        /// <summary>
        /// Returns false when no membership category exists; otherwise it opens the Membership
        /// landing page through StartWithLaunchBrowser.
        /// </summary>
        public bool StartWithLaunchMembership()
        {
            ArtLog.I("");

            if (DataAPI.GetMembershipCategory(out Category membershipCategory))
            {
                StartWithLaunchBrowser(new EntranceInfo(EntranceType.Membership, membershipCategory, null, null));
            }
            else
            {
                ArtLog.E("Failed to get membership category");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Button "1" is only logged. Button "0" launches SSO login, unless the service-prepare
        /// check says it must not, in which case it returns false; with "TnC" it launches the setup
        /// wizard at its network page. Any other input returns true.
        /// </summary>
        public bool StartByAlertSysPopup(string button, string userParam)
        {
            ArtLog.I("");

            if (string.Equals(button, "1"))
            {                
                ArtLog.E("AlertSysPopup button [" + button + "] pressd");
            }
            else if (string.Equals(button, "0"))
            {
                ArtLog.E("AlertSysPopup button [" + button + "] pressd param [" + userParam + "]");
                if (string.Equals(userParam, "SSO"))
                {
                    UIUtil.CheckServicePrepareStatusAndShowErrorPopup(out bool needToNotShowing);
                    if (needToNotShowing)
                    {
                        ArtLog.E("Can not launch SSO");
                        return false;
                    }
                    ExApplicationControl.LaunchSSOLogin();
                }
                else if (string.Equals(userParam, "TnC"))
                {
                    List<KeyValuePair<string, string>> argv = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("type", "SMARTHUB_SETUP"),
                        new KeyValuePair<string, string>("start_page", "SystemSetupNetworkUG-efl")
                    };
                    ExApplicationControl.LaunchApp("org.tizen.wizard", argv);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps a source to its vconf key. Unmapped sources give an empty key, which the caller
        /// treats as nothing to watch. PuckUsb uses the product's configured HDMI port; example:
        /// port 3 gives "memory/sysman/hdmi3", while 0 or a missing setting gives an empty key.
        /// </summary>
        private void ConvertSourceToVconfKey(Source source, out string vconfKey)
        {
            switch (source)
            {
                case Source.Hdmi1:
                    vconfKey = "memory/sysman/hdmi1";
                    break;
                case Source.Hdmi2:
                    vconfKey = "memory/sysman/hdmi2";
                    break;
                case Source.Hdmi3:
                    vconfKey = "memory/sysman/hdmi3";
                    break;
                case Source.Hdmi4:
                    vconfKey = "memory/sysman/hdmi4";
                    break;
                case Source.Thirdparty:
                    vconfKey = "memory/sysman/hdmi5";
                    break;
                case Source.Sss:
                    vconfKey = "memory/sysman/hdmi6";
                    break;
                case Source.PuckUsb:
                    vconfKey = "";
                    int hdmiPort;
                    if (SystemInfoUtil.GetCustomInt("com.quavilor/featureconf/product.smart_monitor_hdmi_port_for_usb_type_c", out hdmiPort))
                    {
                        ArtLog.E(string.Format("USB_C Port : {0}", hdmiPort));
                        if (hdmiPort > 0)
                        {
                            vconfKey = "memory/sysman/hdmi" + hdmiPort.ToString();
                        }
                    }
                    break;
                default:
                    vconfKey = "";
                    break;
            }
            ArtLog.E("Vconf Key : " + vconfKey);
        }

        /// <summary>
        /// Called from vconf with a native key node; the key name and int value are read through
        /// marshalling.
        /// </summary>
        private void SourceStateChagedCallback(IntPtr node, IntPtr userData)
        {
            ArtLog.I("SourceStateChagedCallback");
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string key = Marshal.PtrToStringAnsi(keyNode.keyname);
            int value = Vconf.KeynodeGetInt(ref keyNode);
            ArtLog.I(String.Format("key : {0}, value : {1}, art app state:  {2}", key, value, WindowControl.Instance.IsResumed));

            // On Active with the window resumed, the tlog exit is reset to SourceUnLocked, and the
            // viewer is launched only when the recorded state is NotUse. In every Active case the
            // callback unregisters itself and resets the state.
            if ((SourceStateType)value == SourceStateType.Active)
            {
                if (WindowControl.Instance.IsResumed)
                {

                    //hdmi 연결되면 바로 exit 을 위해 enter , exit 다시 초기화
                    //viewer application을 기동시켜서 Source Unlocked가 바로 Ambient로 돌아가도록 유도한다.
                    ArtLog.I("Set Tlog content vconf enter 2, exit 4");
                    VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo(TlogEnterByTypes.BixPolicyChanged, TlogExitByTypes.SourceUnLocked));

                    if(currentSourceState == SourceStateType.NotUse)
                    {
                        ExApplicationControl.LaunchApp("org.tizen.tv-viewer");
                    }

                }
                Vconf.IgnoreKeyChanged(key, SourceStateChagedCallback);
                currentSourceState = SourceStateType.NotUse;
            }
            else
            {
                // On a non-active value the watch ends if the window is no longer resumed;
                // otherwise the value is recorded for the next callback.
                if (!WindowControl.Instance.IsResumed)
                {
                    Vconf.IgnoreKeyChanged(key, SourceStateChagedCallback);
                    currentSourceState = SourceStateType.NotUse;
                }
                else
                {
                    currentSourceState = (SourceStateType)(value);
                }
            }
        }

        /// <summary>
        /// A null entrance or an unmapped type skips LandingSpecificPage, so isShowPopup stays true
        /// and the generic popup is shown.
        /// </summary>
        private void ShowLandingPage(EntranceInfo entInfo)
        {
            bool isShowPopup = true;
            ViewTypes viewType;
            if (entInfo != null && LandingPageDic.TryGetValue(entInfo.EntType, out viewType))
            {
                isShowPopup = LandingSpecificPage(entInfo, viewType);
            }

            if (isShowPopup)
            {
                ArtLog.E("Show Popup!");
                MainControlUtil.ShowPopup(null);
            }
        }

        #region EventReceiver

        /// <summary>
        /// A new handler is created by reflection for every event. Event types missing from the
        /// table are ignored, and so is a mapped type that is not an EventHandlerBase.
        /// </summary>
        private void OnMainControlEvent(object sender, UIEventArgs arg)
        {
            Type handlerType;
            if (EventHandlerDic.TryGetValue(arg.EventType, out handlerType))
            {
                EventHandlerBase handler = Activator.CreateInstance(handlerType) as EventHandlerBase;
                ArtLog.E(string.Format("Handler Invoke"));

                if (handler == null)
                {
                    return;
                }

                handler.Invoke(arg);
            }
        }

        /// <summary>
        /// Maps each UI event type to the handler class instantiated for it; one entry per event
        /// type, since the dictionary rejects duplicate keys.
        /// </summary>
        private static readonly Dictionary<UIEventType, Type> EventHandlerDic = new Dictionary<UIEventType, Type>
        {
            { UIEventType.DeepLinkViewByBixby, typeof(DeepLinkViewByBixbyEentHandler) },
            { UIEventType.Exit, typeof(ExitEventHandler) },
            { UIEventType.HandleBlackWind, typeof(HandleBlackWindEventHandler) },
            { UIEventType.LaunchContentCompleted, typeof(LaunchContentCompletedEventHandler) },
            { UIEventType.PowerKeyAction, typeof(PowerKeyActionEventHandler) },
            { UIEventType.SwitchByLaunch, typeof(SwitchByLaunchEventHandler) },
            { UIEventType.SwitchByReturn, typeof(SwitchByReturnEventHandler) },
        };

        #endregion
    }
}
