/*
 * Reacts to content lifecycle events (install start, success and error, first render, launch
 * result, WAS not ready, prepared, and hide-wait) by changing views, sending UI events and
 * messaging the content. Each class derives from ContentEventHandlerBase, names the event it
 * serves through EventType and does its work in Invoke. The handlers share state only through
 * singletons such as ViewControl and ContentControl and through the static LaunchedFullScreenInfo,
 * which ties install and render events to the content last launched full screen. An install start
 * puts up a transparent downloading view. Install success or error later removes that view or
 * replaces it with a popup.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Components;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.Settings;
using Tizen.TV.UIControls.General;
using ErrorType = Com.Quavilor.TV.ArtApp.DataManagement.ErrorDefine.ErrorType;
using Window = Tizen.NUI.Window;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Starts the downloading UI for the Content carried in EvtParam. If EvtParam is not a Content,
    /// nothing happens beyond the first log line.
    /// </summary>
    class ContentInstallStartEventHandler : ContentEventHandlerBase
    {
        public override ContentEvent.ContentEventTypes EventType => ContentEvent.ContentEventTypes.InstallStart;

        public override void Invoke(ContentEvent.ContentEventArgs args)
        {
            ArtLog.E?.Invoke($" Install Start {args.EvtParam}");

            Content content = args.EvtParam as Content;
            if (content != null)
            {
                ArtLog.E?.Invoke($" content id : {content.ContentID} , window raised? : {WindowControl.Instance.GetWindowState() }");

                // Ambient UI status is cleared only for content whose Attribute contains "tlog",
                // and only when the window is raised, or lowered while the black window animation
                // is still running.
                if (content?.Attribute?.Contains("tlog") == true)
                {
                    WindowStateTypes state = WindowControl.Instance.GetWindowState();

                    if (state == WindowStateTypes.Raise ||
                        (state == WindowStateTypes.Lower && BlackWindowControl.Instance.CurAnimStatus))
                    {
                        DataAPI.SetUIStatus(AppUIStatus.Ambient, false);
                    }
                }

                LoadingInfo loadingInfo;
                // Guard against repeated install-start events: if a downloading loading view
                // already exists, the method returns early so views are not torn down again and no
                // second loading view is stacked.
                if (ViewControl.Instance.GetLoadingInfo(out loadingInfo) &&
                    loadingInfo.LoadingType == LoadingTypes.AmbientDownloading)
                {
                    // We are already on state to download.
                    ArtLog.E?.Invoke("Already downloading state");
                    return;
                }
                // Quick-info and every detail view are closed before the transparent downloading
                // view is created over the content.
                ViewControl.Instance.DestroyViewByViewType(ViewTypes.QuickInfo);
                ViewControl.Instance.DestroyViewByViewType(ViewTypes.AmbientContentDetail);
                ViewControl.Instance.DestroyViewByViewType(ViewTypes.ContentDetail);
				ViewControl.Instance.DestroyViewByViewType(ViewTypes.LimitedExhibitionDetail);
				ViewControl.Instance.DestroyViewByViewType(ViewTypes.PartnerDetail);

				ViewControl.Instance.CreateView(
                    new LoadingViewInfo(ViewTypes.Loading, null, content,
                        new LoadingInfo()
                        {
                            LoadingType = LoadingTypes.AmbientDownloading,
                            BackgroundType = LoadingBackgroundTypes.Transparent
                        }));
            }
        }
    }

    class ContentInstallSuccessEventHandler : ContentEventHandlerBase
    {
        public override ContentEvent.ContentEventTypes EventType => ContentEvent.ContentEventTypes.InstallSuccess;

        public override void Invoke(ContentEvent.ContentEventArgs args)
        {
            ArtLog.E?.Invoke($"[{args.EvtMessage}] is installed. Latest content : " +
                             $"[{LaunchedFullScreenInfo.Content?.ContentID}]");

            HandleInstallSuccess(args.EvtMessage);
        }

        /// <summary>
        /// Removes the loading view only if it is the downloading type, so loading views of other
        /// types stay open. The installed content is relaunched only when its ID matches the
        /// content last launched full screen. The storage check runs in every case, including an
        /// empty or null ID.
        /// </summary>
        void HandleInstallSuccess(string contentID)
        {
            LoadingInfo loadingInfo;
            if (ViewControl.Instance.GetLoadingInfo(out loadingInfo) &&
                loadingInfo.LoadingType == LoadingTypes.AmbientDownloading)
            {
                ViewControl.Instance.DestroyViewByViewType(ViewTypes.Loading);
            }

            ArtLog.E?.Invoke($"[{contentID}] is installed. Latest Content : " +
                             $"{LaunchedFullScreenInfo.Content?.ContentID}");

            if (!string.IsNullOrEmpty(contentID))
            {
                if (contentID == LaunchedFullScreenInfo.Content?.ContentID)
                {
                    // Rotation is refreshed from the panel before the relaunch, so the relaunch
                    // uses the current rotation rather than the one saved at first launch.
                    LaunchedFullScreenInfo.RotationInfo = PanelInfo.CurrentRotation;
                    // GetSubControl may return null for a content type, and the null-conditional
                    // call then skips the launch silently.
                    ContentData
                        .GetSubControl(LaunchedFullScreenInfo.Content.ContentType)
                        ?.Launch(LaunchedFullScreenInfo);
                }
            }

            RequestCheckStorage();
        }

        /// <summary>
        /// Picks the storage to check from the saved full-screen content and queues a check
        /// command. If the saved info cannot be read, it logs and returns with no command. AMBIENT
        /// is the default, so AMBIENT_MOBILE and every type other than GRAPHIC_AI check AMBIENT.
        /// For example, saved GRAPHIC_AI content queues DataCheckStorageCommand(GRAPHIC).
        /// </summary>
        void RequestCheckStorage()
        {
            SaveFullScreen saveInfo;

            if (!DataAPI.GetFullScreenInfo(out saveInfo))
            {
                ArtLog.E?.Invoke("Failed to get fullscreen info");
                return;
            }

            var storageNeedToBeChecked = StorageTypes.AMBIENT;

            if (saveInfo.Content.ContentType == ContentDefine.ContentType.AMBIENT_MOBILE)
            {
                storageNeedToBeChecked = StorageTypes.AMBIENT;
            }
            else if (saveInfo.Content.ContentType == ContentDefine.ContentType.GRAPHIC_AI)
            {
                storageNeedToBeChecked = StorageTypes.GRAPHIC;
            }

            ArtLog.E?.Invoke($"[{saveInfo.Content.ContentID}" +
                             $"({saveInfo.Content.ContentName})] Content type : {saveInfo.Content.ContentType} " +
                             $"---> Check [{storageNeedToBeChecked}] storage");

            CommandTask.QuickRequestCommand(DataAPI.DataCommand,
                new DataCheckStorageCommand(storageNeedToBeChecked));
        }
    }

    class ContentInstallErrorEventHandler : ContentEventHandlerBase
    {
        public override ContentEvent.ContentEventTypes EventType => ContentEvent.ContentEventTypes.InstallError;

        public override void Invoke(ContentEvent.ContentEventArgs args)
        {
            ArtLog.E?.Invoke($"Failed to install [{args.EvtMessage}]. " +
                             $"Latest content : [{LaunchedFullScreenInfo.Content?.ContentID}]");

            // The error popup is built by the sender and passed in EvtParam. It is shown only when
            // the failed content is the one launched full screen, and only after all non-stackable
            // views are destroyed so it is not covered. Otherwise the error is only logged.
            Popup popup = args.EvtParam as Popup;

            if (popup != null)
            {
                if (args.EvtMessage == LaunchedFullScreenInfo.Content?.ContentID)
                {
                    ViewControl.Instance.DestroyAllNonStackableView();
                    ViewControl.Instance.CreateView(
                        new PopupViewInfo(ViewTypes.Popup, null, null,
                        popup));
                }
            }
        }
    }

    /// <summary>
    /// Completes a launch only for video content: MainControl and SlideShowControl each receive
    /// their own success event, and the burn-in timer is updated afterwards. For content without
    /// video, this handler sends nothing.
    /// </summary>
    class ContentFirstRenderFinishedEventHandler : ContentEventHandlerBase
    {
        public override ContentEvent.ContentEventTypes EventType =>
            ContentEvent.ContentEventTypes.FirstRenderFinished;

        public override void Invoke(ContentEvent.ContentEventArgs args)
        {
            Content content = LaunchedFullScreenInfo.Content;

            if (content == null)
            {
                ArtLog.E?.Invoke("Launched content info is null");
                return;
            }

            ArtLog.E?.Invoke(
                $"[{args.EvtType}] Content : {content.ContentID}({content.ContentName}) , " +
                $"type : {content.ContentType}, use video : {content.UseVideo}");

            if (content.UseVideo)
            {
                UIEventManager.Instance.SendEvent(
                    new LaunchContentCompletedEventArgs(LaunchedFullScreenInfo, ErrorType.None),
                    typeof(MainControl));

                UIEventManager.Instance.SendEvent(
                    new LaunchContentCompletedEventArgs(LaunchedFullScreenInfo, ErrorType.None),
                    typeof(SlideShowControl));

                BurnInPreventionControl.Instance.UpdateBurnInCheckTimerStatus();
            }
        }
    }

    class ContentLaunchedEventHandler : ContentEventHandlerBase
    {
        public override ContentEvent.ContentEventTypes EventType => ContentEvent.ContentEventTypes.ContentLaunched;

        public override void Invoke(ContentEvent.ContentEventArgs args)
        {
            // A failed launch is reported only to MainControl. The dictionary below is still
            // processed, so the mobile response also goes out with "fail".
            if (!args.Result)
            {
                UIEventManager.Instance.SendEvent(
                    new LaunchContentCompletedEventArgs(LaunchedFullScreenInfo,
                        ErrorType.ContentSystemGeneralFailure),
                    typeof(MainControl));
            }

            // EvtParam optionally carries string flags. If it is not a Dictionary<string, string>,
            // only the failure report above can happen.
            Dictionary<string, string> dic = args.EvtParam as Dictionary<string, string>;

            if (dic != null)
            {
                string value;

                // mobileResponse
                if (dic.TryGetValue("mobileResponse", out value))
                {
                    try
                    {
                        // The mobile response must be a JSON object. The "stat" field is appended
                        // with the launch result, and the text is forwarded to the IoT server.
                        // Parse errors, or an existing "stat" property (JObject.Add throws on
                        // duplicates), are caught and logged, and nothing is sent.
                        JObject res = JObject.Parse(value);
                        res.Add("stat", args.Result ? "ok" : "fail");

                        DataAPI.SendIoTServerMessage(res.ToString());
                    }
                    catch (System.Exception e)
                    {
                        ArtLog.E?.Invoke("Failed to send mobile response : " + e.Message);
                    }
                }

                // Portrait my background
                if (dic.TryGetValue("portraitMyBg", out value) && value == "true")
                {
                    // The localized "my background" name is inserted into the landscape-only
                    // message, which is shown as a toast for 5000 ms.
                    string fullstr = TextResourceHelper.GetText(TextTypes.MyBackground);
                    string msg = string.Format(TextResourceHelper.GetText(TextTypes.ContentIsOnlyAvailableInLandscape), fullstr);

                    ViewControl.Instance.CreateView(
                        new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null,
                            new ToastPopupInfo()
                            {
                                message = msg,
                                timeout = 5000
                            }));
                }

                if (dic.TryGetValue("type", out value) && value == "mood")
                {
                    // The KPI record's content fields are filled from the launched content before
                    // it is sent.
                    KPILog.Instance.EV111_AMBIENT_MOOD.ContentId = LaunchedFullScreenInfo.Content.ContentID;
                    KPILog.Instance.EV111_AMBIENT_MOOD.ContentName = LaunchedFullScreenInfo.Content.ContentName;
                    KPILog.Instance.EV111_AMBIENT_MOOD.SendKPILog();
                }
            }
        }
    }

    /// <summary>
    /// Shows the app sync information popup. The event arguments are not used.
    /// </summary>
    class ContentWASNotReadyEventHandler : ContentEventHandlerBase
    {
        public override ContentEvent.ContentEventTypes EventType => ContentEvent.ContentEventTypes.WASNotReady;

        public override void Invoke(ContentEvent.ContentEventArgs args)
        {
            ViewControl.Instance.CreateView(
                new PopupViewInfo(ViewTypes.Popup, null, null,
                    new AppSyncInformationPopup()));
        }
    }

    class ContentPreparedEventHandler : ContentEventHandlerBase
    {
        public override ContentEvent.ContentEventTypes EventType => ContentEvent.ContentEventTypes.ContentPrepared;

        public override void Invoke(ContentEvent.ContentEventArgs args)
        {
            // Tells the running content that the graphic background is shown. The event arguments
            // are not used.
            AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.GraphicBgShown);
        }
    }

    class ContentHideWaitForBgEventHandler : ContentEventHandlerBase
    {
        public override ContentEvent.ContentEventTypes EventType => ContentEvent.ContentEventTypes.ContentHideWaitForBg;

        public override void Invoke(ContentEvent.ContentEventArgs args)
        {
            // If content hiding is still in progress, hiding the background is deferred until
            // ContentHideDone fires. Removing the handler before adding it keeps at most one
            // subscription when this event repeats. Otherwise the background is hidden at once.
            if(ContentControl.Instance.IsWaitingContentHideDone())
            {
                ArtLog.E?.Invoke("need to wait window event.");
                ContentControl.Instance.ContentHideDone -= OnContentHideWaitForBG;
                ContentControl.Instance.ContentHideDone += OnContentHideWaitForBG;
            }else
            {
                BGControl.Instance.Hide();
            }
        }

        /// <summary>
        /// One-shot callback: it unsubscribes itself first, so a later ContentHideDone does not
        /// hide the background again.
        /// </summary>
        void OnContentHideWaitForBG()
        {
            ContentControl.Instance.ContentHideDone -= OnContentHideWaitForBG;
            BGControl.Instance.Hide();
        }
    }
}
