/*
 * Singleton that launches, switches and terminates full-screen content. Each operation goes
 * through the sub control that ContentData.GetSubControl returns for the content type, and the
 * current launch is kept in the static launchedFullScreenInfo. The latest-content, screen-setting
 * and slideshow paths all end in LaunchContent. LaunchContent decides whether the previous content
 * must be terminated first. When a wallpaper must appear first, it hands the switch to a
 * background task, which waits for the background and posts the termination and relaunch back to
 * the main thread. TerminateContent calls InitData on the shared record.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.UIFW;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;

using Com.Quavilor.TV.ArtApp.DataManagement;
using ContentDefine = Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine;
using Tizen.TV.UIFW.UIConfig;
namespace Com.Quavilor.TV.ArtApp.UI
{
    public partial class ContentControl
    {
        /// <summary>
        /// The record starts with no category or content and NONE requester and type. LaunchContent
        /// replaces the object. TryGetLatestContentFullScreenInfo and InitData change it in place,
        /// so a reference taken earlier through LaunchedFullScreenInfo can end up pointing at a
        /// replaced object.
        /// </summary>
        private static RequestFullScreen launchedFullScreenInfo = new RequestFullScreen(null, null, FullScreenRequester.NONE, RequestFullScreenType.NONE, null, null, -1);

        /// <summary>
        /// At most one background launch task is tracked. CancelContentHandleTask cancels it and
        /// disposes its token source before a new one is created.
        /// </summary>
        private Task ContentHandleTask = null;
        private CancellationTokenSource taskController = null;
        private CancellationToken taskToken;

        public static ReturnableContentType ReturnableContentType = ReturnableContentType.None;

        /// <summary>
        /// HandleAppWindowAppeared sets this to AttachWindow when the attach must wait for the
        /// background. OnBGShowFinished runs it and clears it.
        /// </summary>
        public Action<string> AttachWindowHandler;

        public static RequestFullScreen LaunchedFullScreenInfo
        {
            get
            {
                return launchedFullScreenInfo;
            }
        }

        public static ContentControl Instance { get; } = new ContentControl();

        private ContentControl()
        {
            ArtLog.I("######## ComponentControl Constructor() ");
            RegisterEventReceiver();
        }

        private void InitFullScreenData()
        {
            launchedFullScreenInfo.InitData();
        }

        public void LaunchLatestContent(object extraData = null, EntranceType entType = EntranceType.FullArt, FullScreenRequester requester = FullScreenRequester.NONE)
        {
            ArtLog.E("Launch latest content");

            // A NONE requester keeps the requester of the previous launch.
            if (requester != FullScreenRequester.NONE)
            {
                launchedFullScreenInfo.Requester = requester;
            }

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);

            SaveFullScreen latestFullScreenInfo;
            bool isDefault; //Not used for now
            // On success, this has already copied the saved category and content into
            // launchedFullScreenInfo. LaunchContent therefore sees the same AppID as the current
            // content, when that AppID is non-empty, and skips the terminate step.
            if (!TryGetLatestContentFullScreenInfo(out latestFullScreenInfo, out isDefault))
            {
                return;
            }

            // The request type comes from the saved record: SLIDE_SHOW for a slideshow record,
            // otherwise FULL_SCREEN.
            launchedFullScreenInfo.Type = (latestFullScreenInfo.IsSlideShowType() ? RequestFullScreenType.SLIDE_SHOW : RequestFullScreenType.FULL_SCREEN);

            ArtLog.E("Category(" + latestFullScreenInfo.Category?.CategoryID + "), Content(" + latestFullScreenInfo.Content?.ContentID
                     + "), RequestType(" + launchedFullScreenInfo.Type.ToString() + "), path(" + latestFullScreenInfo.Path + ")");
            ArtLog.E("launchedFullScreenInfo, Category(" + launchedFullScreenInfo.Category?.CategoryID + "), Content(" + launchedFullScreenInfo.Content?.ContentID + ")");
            ArtLog.E("Rotation info = " + latestFullScreenInfo.RotationInfo.ToString() + " current rot : " + PanelInfo.CurrentRotation.ToString());

            RequestFullScreen requestFullScreen = new RequestFullScreen(latestFullScreenInfo.Category, latestFullScreenInfo.Content, launchedFullScreenInfo.Requester, launchedFullScreenInfo.Type, latestFullScreenInfo.Path, extraData, -1);
            LaunchContent(requestFullScreen);
        }

        public void LaunchLatestContentForRotation()
        {
            ArtLog.E("LaunchLatestContentForRotation. [" + launchedFullScreenInfo.Content?.ContentID + "(" + launchedFullScreenInfo.Content?.ContentName + ")]");
            // With no current content, nothing is relaunched.
            if (launchedFullScreenInfo.Content != null)
            {
                // It's the ambient content. Do not re-launch
                if (launchedFullScreenInfo.Content.IsAmbientContentType() && launchedFullScreenInfo.Content?.Attribute?.Contains(ContentDefine.ContentAttribute.CustomBG) == false)
                {
                    if (launchedFullScreenInfo.Content.Attribute?.Contains(ContentDefine.ContentAttribute.Tlog) == true)
                    {
                        launchedFullScreenInfo.ExtraData = null;
                    }
                    ArtLog.E("It's ambient content. Do not re-launch");
                    return;
                }

                var component = ContentData.GetSubControl(launchedFullScreenInfo.Content.ContentType);
                // ExtraData is cleared before the direct relaunch. That relaunch calls the sub
                // control directly, so it skips the terminate step and the logging bookkeeping of
                // LaunchContent.
                launchedFullScreenInfo.ExtraData = null;
                component?.Launch(launchedFullScreenInfo);
            }
            return;
        }

        public void LaunchLatestContentForScreenSetting(FullScreenRequester requester)
        {
            ArtLog.E("LaunchLatestContentForScreenSetting");

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);

            SaveFullScreen latestFullScreenInfo;
            bool isDefault; //Not used for now
            if (!TryGetLatestContentFullScreenInfo(out latestFullScreenInfo, out isDefault))
            {
                return;
            }
            // Unlike LaunchLatestContent, the type is always SCREEN_SETTING, the requester is
            // always replaced and ExtraData is null.
            launchedFullScreenInfo.Type = RequestFullScreenType.SCREEN_SETTING;
            launchedFullScreenInfo.Requester = requester;

            ArtLog.E("launchedFullScreenInfo, Category(" + launchedFullScreenInfo.Category?.CategoryID + "), Content(" + launchedFullScreenInfo.Content?.ContentID + ")");

            RequestFullScreen requestFullScreen = new RequestFullScreen(latestFullScreenInfo.Category, latestFullScreenInfo.Content, launchedFullScreenInfo.Requester, launchedFullScreenInfo.Type, latestFullScreenInfo.Path, null, -1);
            LaunchContent(requestFullScreen);
        }

        public void StartSlideShow(RequestFullScreen requestFullScreen, SlideShowType slideShowType)
        {
            // Each failure below shows the same unexpected-error popup with a background and
            // launches nothing.
            if (requestFullScreen == null)
            {
                ArtLog.E("requestFullScreen is null");
                var popup = new UnExpectedErrorPopup(true, ErrorDefine.ErrorType.ER_NORMAL_UNEXPECTED_ERROR)
                {
                    UseBackground = true
                };
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popup), false);
                return;
            }
            else if (requestFullScreen.Category == null)
            {
                ArtLog.E("requestFullScreen Category is null");
                var popup = new UnExpectedErrorPopup(true, ErrorDefine.ErrorType.ER_NORMAL_UNEXPECTED_ERROR)
                {
                    UseBackground = true
                };
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popup), false);
                return;
            }

            SaveFullScreen latestFullScreenInfo;
            if (!DataAPI.GetFullScreenInfo(out latestFullScreenInfo))
            {
                ArtLog.E("GetFullScreenInfo is false!");
                var popup = new UnExpectedErrorPopup(true, ErrorDefine.ErrorType.ER_NORMAL_UNEXPECTED_ERROR)
                {
                    UseBackground = true
                };
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popup), false);
                return;
            }

            // When the category matches the saved one, a given content is kept. A null content is
            // filled from the saved record.
            if (requestFullScreen.Category.CategoryID == latestFullScreenInfo.Category?.CategoryID)
            {
                if (requestFullScreen.Content == null)  // for Intro Web case
                {
                    requestFullScreen.Content = latestFullScreenInfo.Content;
                }
            }
            else
            {
                // For a different category, the start content comes from that category's slideshow
                // list. An empty list or a failed lookup shows the error popup.
                if (SlideShowControl.Instance.GetSlideShowContentList(out List<string> slideShowContentList, requestFullScreen.Category)
                    && slideShowContentList != null && slideShowContentList.Count > 0)
                {
                    int startIdx = 0;

                    // If ShuffleShow, we assume that first content will be ContentList[0]
                    if (slideShowType == SlideShowType.SHUFFLE)
                    {
                        var random = new Random();
                        int listSize = slideShowContentList.Count;
                        startIdx = random.Next(0, listSize);
                    }

                    var targetId = slideShowContentList[startIdx];
                    ArtLog.E(String.Format("target id({0}), slideShowType({1})", targetId, slideShowType));

                    Content nextContent;
                    // If the item lookup fails, Content stays as passed. A null Content then makes
                    // LaunchContent return false.
                    if (DataAPI.GetContentItem(out nextContent, targetId))
                    {
                        requestFullScreen.Content = nextContent;
                    }
                }
                else
                {
                    ArtLog.E(String.Format("Slideshow List is empty. {0}", slideShowContentList?.Count));
                    var popup = new UnExpectedErrorPopup(true, ErrorDefine.ErrorType.ER_NORMAL_UNEXPECTED_ERROR)
                    {
                        UseBackground = true
                    };
                    ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popup), false);
                    return;
                }
            }

            ArtLog.I(String.Format("ContentID: {0}", requestFullScreen.Content));

            LaunchContent(requestFullScreen);
        }

        /// <summary>
        /// Launches the given request directly, without the checks that StartSlideShow applies.
        /// </summary>
        public void NextSlideShow(RequestFullScreen requestFullScreen)
        {
            LaunchContent(requestFullScreen);
        }

        public bool LaunchContent(RequestFullScreen info)
        {
            ArtLog.E("Launch content : " + info?.Content?.ContentID + " ");

            // A null request falls back to the latest saved content as FULL_SCREEN with requester
            // NONE.
            if (info == null)
            {
                ArtLog.E("info is null. so launch latest scontent");
                SaveFullScreen latestFullScreenInfo;
                bool isDefault; //Not used

                if (!TryGetLatestContentFullScreenInfo(out latestFullScreenInfo, out isDefault))
                {
                    return false;
                }

                info = new RequestFullScreen(latestFullScreenInfo.Category, latestFullScreenInfo.Content, FullScreenRequester.NONE, RequestFullScreenType.FULL_SCREEN, latestFullScreenInfo.Path, null, -1);
            }

            if (info.Content == null)
            {
                ArtLog.E("content is null");
                return false;
            }

            // When cold boot
            if (UIUtil.CheckNeedAutoFreeTrial(info, null))
            {
                ArtLog.E("Need Auto Free Trial");
                return true;
            }

            if (WindowControl.Instance.IsResumed)
            {
                DataAPI.SetUIStatus(AppUIStatus.CONTENT, false);
            }
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);

            var content = info.Content;
            ArtLog.E(string.Format("launch Requseted Content : {0} / type : {1} / launchParam : {2}", content.AppID, content.ContentType, info.ExtraData));

            // AMB use same app for multiple contents
            // It needs unsetting process to toggle amb content & restart
            string data = info.ExtraData as string;
            // The string ExtraData "coldboot" skips the whole unset step below.
            bool isColdBoot = data != null && data.Equals("coldboot");
            ArtLog.E(" cold boot : " + isColdBoot);

            if (!isColdBoot && launchedFullScreenInfo.Content != null)
            {
                var latestCnt = launchedFullScreenInfo.Content;
                bool isLatestAmb = latestCnt.IsAmbientContentType();
                bool isRequestAmb = content.IsAmbientContentType();
                //ArtApp will be terminated if unset
                //Do not unset & re-launch same content
                if (!string.IsNullOrEmpty(content.AppID) && latestCnt.AppID == content.AppID)
                {
                    ArtLog.E(" Do not unset. Same Content");
                }
                else
                {
                    // The black transition is shown whenever the app changes and the last picture
                    // type is not Invalid, even if nothing is terminated afterwards.
                    if (ArtScreenAPI.LastSavedPictureType != Tizen.TV.System.Screen.ScreenManagerAmbientScreenPictureType.Invalid)
                    {
                        BlackWindowControl.Instance.ShowBlackWind(TransitionType.EnterBlack, null, true, true);
                    }
                    // If the previous content is ambient and its app is no longer running, nothing
                    // is unset and no background is shown.
                    if (UIUtil.IsAppRunning(latestCnt.AppID) || !isLatestAmb)
                    {
                        ArtLog.E(string.Format(" latest content({0}) isAmbient : {1}, launchRequested Content({2}) isAmbient : {3}",
                            latestCnt.ContentID, latestCnt.IsAmbientContentType(), content.ContentID, content.IsAmbientContentType()));
                        // The content needs a wallpaper and none is displayed. The sub window is
                        // hidden, and the switch moves to a background task. The method returns
                        // true before launchedFullScreenInfo is updated.
                        if (content.UseWallPaper && BGControl.Instance.GetCurrentBGState() == Tizen.TV.System.PAM.DisplayState.NONE)
                        {
                            ArtLog.E(" Show BG First");
                            BGControl.Instance.ShowProperWallpaper(content);
                            // Attach windows after completion showing BG
                            WindowControl.Instance.HideSubWindow();

                            CancelContentHandleTask();
                            taskController = new CancellationTokenSource();
                            taskToken = taskController.Token;
                            ContentHandleTask = new Task(RunContentHandleTaskForBG, info, taskToken);
                            ContentHandleTask.Start();
                            return true;
                        }

                        // Unset if Latest is Ambient || Request is Ambient
                        if (isLatestAmb || (!isLatestAmb && isRequestAmb != false))
                        {
                            ArtLog.E(" terminate content ");
                            TerminateContent();
                        }
                    }
                }
            }

            info.RotationInfo = PanelInfo.CurrentRotation;

            // The shared record is replaced before Launch is called, so it holds the new request
            // even when Launch fails.
            launchedFullScreenInfo = info;
            KPILog.Instance.EV001_FULLSCREEN_IN.SetAccessDeviceByRequester(launchedFullScreenInfo.Requester);
            KPILog.Instance.EV902_CONTENT_PLAY.SetContentExitByRequester(launchedFullScreenInfo.Requester);
            KPILog.Instance.EV902_CONTENT_PLAY.NextStatus = KPILogUtil.NextStatus.SAME_CONTENT;

            // A running routine is stopped unless the AMBIENT requester made this request.
            if (AmbientRoutineControl.Instance.RoutineStatus && launchedFullScreenInfo.Requester != FullScreenRequester.AMBIENT) {
                ArtLog.E("Stop Routine");
                KPILog.Instance.PG004_ROUTINE.SetRoutineExitByRequester(launchedFullScreenInfo.Requester);
                KPILog.Instance.PG004_ROUTINE.NextStatus = KPILogUtil.NextStatus.SAME_CONTENT;
                AmbientRoutineControl.Instance.UpdateRoutineStatus();
            }

            var Component = ContentData.GetSubControl(content.ContentType);
            // Returns false when no sub control exists for the type or Launch reports failure.
            if (Component?.Launch(info) ?? false)
            {
                ArtLog.E(" Finish Launch ");
                return true;
            }
            else
            {
                ArtLog.E(" Fail Launch ");
            }
            return false;
        }

        public bool TerminateContent(bool isHandleTask = false)
        {
            // Loading and blur views are removed even when no content is running.
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Loading);
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.BlurImage);
            // RunContentHandleTaskForBG passes true, so its own relaunch does not cancel and
            // dispose the task that scheduled it.
            if (!isHandleTask)
            {
                CancelContentHandleTask();
            }

            if (launchedFullScreenInfo?.Content == null)
            {
                ArtLog.E("content is null");
                return false;
            }

            var obj = ContentData.GetSubControl(launchedFullScreenInfo.Content.ContentType);
            if (obj == null)
            {
                ArtLog.E("component is null");
                return false;
            }

            // Ambient content gets the Iconified message before its sub control terminates it.
            if (launchedFullScreenInfo.Content.IsAmbientContentType())
            {
                AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.Iconified, null);
            }

            ArtLog.I(string.Format("Terminate content [{0} | {1} | {2}]", launchedFullScreenInfo.Content.ContentID, launchedFullScreenInfo.Content?.AppID, launchedFullScreenInfo.Content?.ContentType));
            obj.Terminate(launchedFullScreenInfo);

            BurnInPreventionControl.Instance.StopBurnInPrevention();

            // Runs only after a successful path; the early returns leave the record unchanged.
            InitFullScreenData();
            return true;
        }

        public bool SetEvent(ContentEventTypes eventType, object param)
        {
            // Events always go to the CONTENT_TYPE_VD sub control, whatever content is current.
            var component = ContentData.GetSubControl(ContentDefine.ContentType.CONTENT_TYPE_VD);
            if (component == null)
            {
                ArtLog.E("Component is null. fail to set event");
                return false;
            }
            component.SetEvent(eventType, param);

            return true;
        }

        public bool UnInstallContent(string contentID)
        {
            // An empty id is only logged; the lookup still runs.
            if (string.IsNullOrEmpty(contentID))
            {
                ArtLog.E(" content is null ");
            }
            Content target;
            DataAPI.GetContentItem(out target, contentID);
            // Returns false only when no item is found. It returns true even when no sub control
            // handles the type.
            if (target == null)
            {
                return false;
            }
            var component = ContentData.GetSubControl(target.ContentType);
            component?.Uninstall(target);
            return true;
        }

        public RequestFullScreen GetFullScreenInfo()
        {
            return launchedFullScreenInfo;
        }

        public event Action ContentHideDone;
        private uint hideDoneMonitoringPID = 0U;
        private HideDoneCB hideDoneCB;

        public bool IsWaitingContentHideDone()
        {
            bool isDone = false;
            // A PID of 0 means nothing is being monitored: either HideDoneCallback cleared it, or
            // it was never set. The method then returns false at once.
            if (hideDoneMonitoringPID == 0)
            {
                ArtLog.E("Don't need to wait hide done");
                return isDone;
            }

            // Otherwise the method returns what GetMonitorHideDoneStatus reports for the PID. An
            // exception is logged and yields false.
            try
            {
                isDone = WindowUtilVd.Instance.GetMonitorHideDoneStatus(hideDoneMonitoringPID);

                ArtLog.E(string.Format("[PID:{0}] waiting content hide done ? {1}", hideDoneMonitoringPID, isDone));
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return isDone;
        }

        public bool IsPreviewStatus()
        {
            // Both preview request types count as preview.
            if (launchedFullScreenInfo.Type == RequestFullScreenType.PREVIEW ||
                launchedFullScreenInfo.Type == RequestFullScreenType.PREVIEW_FOR_SCREEN_NAVIGATOR)
            {
                return true;
            }

            return false;
        }

        public bool EnterTTS()
        {
            if (launchedFullScreenInfo == null || launchedFullScreenInfo.Content == null)
            {
                ArtLog.E("launchedFullScreenInfo is null. fail to play tts");
                return false;
            }

            var component = ContentData.GetSubControl(launchedFullScreenInfo.Content.ContentType);
            if (component == null)
            {
                ArtLog.E("Component is null. fail to play tts");
                return false;
            }
            // The sub control receives the current request type so it can tell which mode it is
            // in.
            component.EnterTTS(launchedFullScreenInfo.Type);

            return true;
        }

        private void RunContentHandleTaskForBG(object param)
        {
            // The loop polls the vconf value up to 20 times at 100 ms, about 2 seconds. On value 1
            // it waits another 500 ms and stops. If 1 never appears, the relaunch goes ahead after
            // the loop anyway.
            for (int i = 0; i < 20; ++i)
            {
                int state = 0;
                Tizen.TV.System.Vconf.GetInt("memory/ambientscreen/bgState", out state);

                if (state == 1)
                {
                    Thread.Sleep(500);
                    ArtLog.E("BG SHOW STATE!");
                    break;
                }

                // The task reads the taskToken field. A cancel from CancelContentHandleTask ends
                // the task here as canceled.
                taskToken.ThrowIfCancellationRequested();
                Thread.Sleep(100);
            }

            taskToken.ThrowIfCancellationRequested();

            // The termination, state changes and the relaunch run on the main thread. This mirrors
            // the bookkeeping in LaunchContent after its early return.
            MainThreadUtil.MainContext.Post((obj) =>
            {
                // The previous content is still in launchedFullScreenInfo at this point, so it is
                // the one that gets terminated.
                TerminateContent(true);
                RequestFullScreen info = param as RequestFullScreen;
                if (info == null)
                {
                    ArtLog.E("info is null");
                    return;
                }

                launchedFullScreenInfo = info;

                KPILog.Instance.EV001_FULLSCREEN_IN.SetAccessDeviceByRequester(launchedFullScreenInfo.Requester);
                KPILog.Instance.EV902_CONTENT_PLAY.SetContentExitByRequester(launchedFullScreenInfo.Requester);
                KPILog.Instance.EV902_CONTENT_PLAY.NextStatus = KPILogUtil.NextStatus.SAME_CONTENT;

                if (AmbientRoutineControl.Instance.RoutineStatus && launchedFullScreenInfo.Requester != FullScreenRequester.AMBIENT)
                {
                    ArtLog.E("Stop Routine");
                    KPILog.Instance.PG004_ROUTINE.SetRoutineExitByRequester(launchedFullScreenInfo.Requester);
                    KPILog.Instance.PG004_ROUTINE.NextStatus = KPILogUtil.NextStatus.SAME_CONTENT;
                    AmbientRoutineControl.Instance.UpdateRoutineStatus();
                }

                // LaunchContent already rejected a null Content before this task was created.
                var component = ContentData.GetSubControl(launchedFullScreenInfo.Content.ContentType);
                component?.Launch(info);
            }, null);
        }

        private void CancelContentHandleTask()
        {
            // Only a task in the Running state is cancelled and awaited, which blocks the caller
            // until the task reaches a cancellation check. The wait has to finish before
            // LaunchContent assigns a new taskToken, because the task body reads that field.
            if (ContentHandleTask?.Status == TaskStatus.Running)
            {
                taskController.Cancel();
                ArtLog.E("wait content handle task to be canceled ");
                try
                {
                    Task.WaitAll(ContentHandleTask);
                }
                catch (AggregateException e)
                {
                    // The task's own token matches, so a cancelled task surfaces as
                    // TaskCanceledException and is swallowed. Any other inner exception is
                    // rethrown to the caller of LaunchContent or TerminateContent.
                    if (!(e.InnerException is System.Threading.Tasks.TaskCanceledException))
                    {
                        throw e.InnerException;
                    }
                    else
                    {
                        ArtLog.E("Cancel Current Task Action");
                    }
                }
            }
            // The token source is disposed and cleared in every case, including a task that is not
            // running.
            if (taskController != null)
            {
                taskController.Dispose();
                taskController = null;
            }
        }

        private bool TryGetLatestContentFullScreenInfo(out SaveFullScreen fullScreenInfo, out bool isDefault)
        {
            // HEALTHY_HOME reads the full-screen info; every other lifestyle reads the rollback
            // info.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.HEALTHY_HOME)
            {
                if (!DataAPI.GetFullScreenInfo(out fullScreenInfo, out isDefault) || fullScreenInfo == null)
                {
                    ArtLog.E("Failed to get fullscreen info");
                    return false;
                }
            }
            else
            {
                if (!DataAPI.GetRollbackScreenInfo(out fullScreenInfo, out isDefault) || fullScreenInfo == null)
                {
                    ArtLog.E("Failed to get fullscreen info");
                    return false;
                }
            }

            // Only category and content are copied into the shared record, in place. On failure
            // the record is left untouched.
            launchedFullScreenInfo.Category = fullScreenInfo.Category;
            launchedFullScreenInfo.Content = fullScreenInfo.Content;
            return true;
        }

        private async Task SetContext(string appId)
        {

            ArtLog.I("GetContext");
            if (appId == null)
            {
                ArtLog.I("contentApp==null");
                return;
            }
            try
            {
                ArtLog.E(" Requested AppID : " + appId);

                var context = await ApplicationManager.GetRunningApplicationsAsync();

                ArtLog.E("Get RunningApplication Context List");

                // Every matching running app is assigned in turn, so if several match, the last
                // one wins. Errors are logged at info level.
                foreach (var app in context)
                {
                    if (app.ApplicationId.Equals(appId))
                    {
                        ArtLog.I("Requested AppID : " + appId + " Current AppID : " + app.ApplicationId);

                        if (launchedFullScreenInfo != null)
                        {
                            ArtLog.E(" Set Context ");
                            launchedFullScreenInfo.Context = app;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.I(e.ToString());
            }
        }

        internal bool IsAmbientVideoContent(Content content)
        {
            // Null content or non-ambient content returns false. Ambient content returns its
            // UseVideo flag.
            if(content?.IsAmbientContentType() == true)
            {
                ArtLog.E(String.Format("[{0}({1}) AppID({2}) Type({3})] is ambient {4} content",
                    content.ContentID, content.ContentName, content.AppID, content.ContentType, content.UseVideo ? "VIDEO" : "GRAPHIC"));
                return content.UseVideo;
            }
            ArtLog.E(String.Format("[{0}({1}) Type({2})] is NOT ambient video content",
                content?.ContentID, content?.ContentName, content?.ContentType));
            return false;
        }

        private void AttachWindow(string appId)
        {
            try
            {
                ArtLog.C("### Try Attach Content[" + appId + "] Window");
                // The content app's window is attached to this app's window first, and the window
                // relationship is set afterwards. Any failure is logged and not retried.
                ApplicationManager.AttachWindow(Com.Quavilor.TV.ArtApp.DataManagement.Config.Define.ApplicationID.ArtApp, appId);
                ArtLog.C("### End Attach Content[" + appId + "] Window");
                WindowControl.Instance.SetWindowRelationship();
                ArtLog.C("### End Attach Sub Window");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }
    }
}
