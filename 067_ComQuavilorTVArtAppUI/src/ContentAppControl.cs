/*
 * Launches, installs, terminates and uninstalls downloadable content apps for full-screen
 * requests, and relays setting changes and TTS start to the running content. Launch chooses the
 * wallpaper handling and whether to wait for the network. It then goes through LaunchInternal to
 * LaunchContent, which either has InstallContent start a background install or sends the launch
 * through LaunchContentInternal. Install progress reaches NotifyInstallStatus through a
 * per-content handler kept in installNotifyMap, which worker threads share under a lock. Outcomes
 * leave as ContentEvent notifications and as the latest full-screen info written by
 * SetLatestContentInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Application.Utility;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using static Tizen.TV.Application.Utility.TimeUtil;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Keeps no per-launch state of its own apart from the handler map and appDB; request data
    /// travels in RequestFullScreen and Content objects, and the methods change them in place
    /// (AppID, UseNetwork, ExecutionTime, Category), so callers see those updates afterwards.
    /// </summary>
    public class ContentAppControl : IContentControl
    {
        /// <summary>
        /// Maps a content ID to the install callback built in InstallContent. It is written on a
        /// worker thread and read by HandleInstalledAppStatus and by the cancel path in
        /// NotifyInstallStatus, so every access locks the dictionary itself. A second install of
        /// the same content replaces the earlier handler.
        /// </summary>
        private readonly Dictionary<string, AppManager.InstallEventHandler> installNotifyMap = new Dictionary<string, AppManager.InstallEventHandler>();
        private const int LaunchTryCount = 0;
        private const int LaunchTryMax = 5;
        /// <summary>
        /// Maps content IDs to app IDs and install records; callers catch DownLoadableAppException
        /// from GetAppId and GetDownloadableApp and treat it as "content not known yet".
        /// </summary>
        private AppDB appDB = new AppDB();

        public ContentAppControl()
        {
            ArtLog.I("######## ContentAppComp Constructor() ");
        }

        /// <summary>
        /// Returns false only when info or its Content is null. Every other path returns true,
        /// including a launch moved to a worker and a launch replaced by a network error popup, so
        /// true means the request was accepted, not that the app started.
        /// </summary>
        public bool Launch(RequestFullScreen info)
        {
            if (info == null || info.Content == null)
            {
                ArtLog.Exception(new Exception("info or info.Content is null"));
                return false;
            }

            ArtLog.E("Set App Content " + info.Content.AppID);

            // ExtraData is either a string launch type ("coldboot", "instanton") or a dictionary
            // of launch parameters; only the string form fills launchType, and otherwise it stays
            // empty so the Equals checks below cannot fail on null.
            string launchType = string.Empty;
            if (info.ExtraData is string str)
            {
                launchType = str;
                ArtLog.E("ExtraData is string : " + launchType);
            }

            bool isLaunchTypeColdBoot = false;
            // Cold boot always shows the proper wallpaper first; the resumed-state branch below is
            // reached only when the launch type is not "coldboot".
            if (launchType.Equals("coldboot"))
            {
                isLaunchTypeColdBoot = true;
                BGControl.Instance.ShowProperWallpaper(info.Content);
            }
            else if (WindowControl.Instance.IsResumed)
            {
                ArtLog.E("Art is resume state. show wallpaper");
                // In uneditable mode, for content that does not use wallpaper, the background is
                // hidden through a ContentHideWaitForBg event. Nothing is sent when no background
                // path is showing or when the app is already in the foreground.
                if (info.ExtraData is Dictionary<string, string> launchParams && launchParams.TryGetValue("mode", out string str2) && str2.Contains("uneditable") && !info.Content.UseWallPaper)
                {
                    ArtLog.E(" Un Editable mode and Content doesn't use Wallpaper ");

                    if (string.IsNullOrEmpty(BGControl.Instance.ShowingBgPath))
                    {
                        ArtLog.E(" bg is already hide ");
                    }
                    else if (UIUtil.IsForegroundState(info.Content.AppID))
                    {
                        ArtLog.E(" this app is already foregrund state ");
                    }
                    else
                    {
                        ContentEvent.ContentEventArgs e = new ContentEvent.ContentEventArgs()
                        {
                            EvtParam = info.Content,
                            EvtType =  ContentEvent.ContentEventTypes.ContentHideWaitForBg
                        };

                        ContentEvent.NotiContentEvent(this, e);
                    }
                }
                else if (info.Content.UseWallPaper)
                {
                    BGControl.Instance.ShowProperWallpaper(info.Content);
                }
            }

            // Instant-on is treated like cold boot only for the network wait below; it does not
            // take the cold-boot wallpaper branch above, which compares against "coldboot" alone.
            if (launchType.Equals("instanton"))
            {
                isLaunchTypeColdBoot = true;
            }

            // The network path is taken only when IsNeedToCheckNetworkStatus asks for a check
            // (content uses the network or has no AppID) and the network is down right now;
            // otherwise the launch goes ahead at once.
            if (IsNeedToCheckNetworkStatus(info.Content, out var neednetworkcheck) && !neednetworkcheck &&
                !DataAPI.IsNetworkConnected())
            {
                ArtLog.E($"Check the network multiple times? {isLaunchTypeColdBoot}");

                if (isLaunchTypeColdBoot)
                {
                    // The worker task and the UI callbacks it posts use this new RequestFullScreen
                    // built from info.
                    RequestFullScreen InfoFullScreen = new RequestFullScreen(info);

                    // On cold boot or instant-on a worker retries the network check with a limit
                    // of 20 and blocks on .Result, which holds up only that worker. It then posts
                    // either the error popup or the launch back through FSEventManager.Send.
                    FSParallelThread.Task(o =>
                    {
                        if (!CheckNetworkStatusAsync(info.Content, 20).Result)
                        {
                            // network가 불안정할 경우 Popup 띄우도록 처리합니다.
                            FSEventManager.Send(ob =>
                            {
                                // The loading view is removed before the popup is created, and the
                                // request is still recorded as the latest content even though
                                // nothing was launched.
                                ViewControl.Instance.DestroyViewByViewType(ViewTypes.Loading);
                                ViewControl.Instance.CreateView(new PopupViewInfo(
                                    ViewTypes.Popup,
                                    categoryInfo: null,
                                    contentInfo: null,
                                    userData: new NetworkErrorPopup(true, NetworkErrorPopup.NetworkErrorType.None)));

                                SetLatestContentInfo(InfoFullScreen);
                            });
                            return false;
                        }

                        // network를 정상이라고 가정하고 Content를 launch 합니다.
                        FSEventManager.Send(ob => { LaunchInternal(InfoFullScreen); });
                        return true;
                    });
                }
                else
                {
                    // Outside cold boot and instant-on there is no retry: the popup appears at
                    // once on the calling thread and the request is recorded as the latest content
                    // without a launch.
                    ViewControl.Instance.CreateView(new PopupViewInfo(
                        ViewTypes.Popup,
                        categoryInfo: null,
                        contentInfo: null,
                        userData: new NetworkErrorPopup(true, NetworkErrorPopup.NetworkErrorType.None)));

                    SetLatestContentInfo(info);
                }
            }
            else
            {
                LaunchInternal(info);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Cold boot launches straight away; any other launch first destroys non-stackable views
        /// and hides returnable views. Always returns true.
        /// </summary>
        private bool LaunchInternal(RequestFullScreen info)
        {
            var extraData = info.ExtraData;
            if (extraData is string && extraData.Equals("coldboot"))
            {
                ArtLog.E(" ColdBoot");
                LaunchContent(info);
            }
            else
            {
                ViewControl.Instance.DestroyAllNonStackableView();
                ViewControl.Instance.HideReturnableView();
                LaunchContent(info);
            }
            return true;
        }

        /// <summary>
        /// Anything that is not a RequestFullScreen is logged and ignored. A non-cold-boot request
        /// for an app already in the foreground with no userData goes no further: it is recorded
        /// and reported as launched without a launch request. When it does carry userData, the
        /// launch goes ahead with __NO_RAISE_WINDOW set. InstallContent then decides between
        /// launching now and leaving the launch to a background install.
        /// </summary>
        private void LaunchContent(object infoObj)
        {
            if (infoObj is RequestFullScreen info)
            {
                if (info.Content == null)
                {
                    ArtLog.E(" Content is NULL!!!!!!!!!!!!!!!!!!!!! ");
                    return;
                }

                bool LaunchTypeColdBoot = false;

                object launchType = info.ExtraData;

                if (launchType is string && launchType.Equals("coldboot"))
                {
                    ArtLog.E(" ColdBoot");
                    LaunchTypeColdBoot = true;
                }

                // Starts as an empty dictionary so that the TryGetValue, Remove and Add calls
                // below work when ExtraData is a string or null. When ExtraData is a dictionary,
                // this is the same instance, so the __NO_RAISE_WINDOW change below is written into
                // the caller's ExtraData.
                Dictionary<string, string> launchParam = new Dictionary<string, string>();
                if (info.ExtraData is Dictionary<string, string>)
                {
                    launchParam = info.ExtraData as Dictionary<string, string>;
                }

                ArtLog.C("Check Content App is already launched ");

                // Cold boot skips this check entirely, as does an empty AppID; only a running app
                // that is also in the foreground is treated as already launched.
                if (!LaunchTypeColdBoot
                    && !string.IsNullOrEmpty(info.Content.AppID)
                    && ApplicationManager.IsRunning(info.Content.AppID)
                    && UIUtil.IsForegroundState(info.Content.AppID))
                {
                    string userDataString = null;
                    launchParam.TryGetValue("userData", out userDataString);
                    ArtLog.E("User data : " + userDataString);
                    if (string.IsNullOrEmpty(userDataString))
                    {
                        SetLatestContentInfo(info);

                        UIEventManager.Instance.SendEvent(new LaunchContentCompletedEventArgs(info, ErrorDefine.ErrorType.NO_ERROR),
                            typeof(MainControl), false);

                        // mobileResponse must be a JSON object string; "stat":"ok" is added and
                        // the result is sent to the IoT server. A parse error, or a "stat" key
                        // already present (JObject.Add throws on an existing name), is logged and
                        // swallowed, and the method still returns.
                        if (launchParam.TryGetValue("mobileResponse", out string mobileResponse))
                        {
                            try
                            {
                                var respJson = Newtonsoft.Json.Linq.JObject.Parse(mobileResponse);
                                respJson.Add("stat", "ok");
                                DataAPI.SendIoTServerMessage(respJson.ToString());
                            }
                            catch (Exception e)
                            {
                                ArtLog.E("Failed to send mobile response : " + e.Message);
                            }
                        }

                        return;
                    }
                    else
                    {
                        // Remove comes before Add because Dictionary.Add throws on an existing
                        // key; this leaves "enable" whether or not the caller supplied a value,
                        // and LaunchContentInternal forwards the key only when it equals "enable".
                        launchParam.Remove("__NO_RAISE_WINDOW");
                        launchParam.Add("__NO_RAISE_WINDOW", "enable");
                    }
                }

                // False from InstallContent means there is nothing to install here (already
                // installed or no content ID), so the launch request is sent now; any exception
                // from it is only logged.
                if (!InstallContent(info))
                {
                    try
                    {
                        ArtLog.C(" Start Launch ambient ContentApp !!!");
                        LaunchContentInternal(info, launchParam);
                        ArtLog.H("[HW][ContentAppControl.cs] LaunchApp / Complete AppControl.SendLaunchRequest app id : " + info.Content.AppID);
                    }
                    catch (Exception e)
                    {
                        ArtLog.E(e.ToString());
                    }
                }
                else // content has installed
                {
                    // An install was started in the background. Cold boot returns without
                    // recording anything, while other launches record the request as the latest
                    // content before the install finishes.
                    if (info.ExtraData is string && info.ExtraData.Equals("coldboot"))
                    {
                        ArtLog.E(" ColdBoot");
                        return;
                    }

                    SetLatestContentInfo(info);
                }
            }
            else
            {
                ArtLog.E("Invalid parameter");
            }
        }

        /// <summary>
        /// A missing AppID is looked up from the content ID; if the database does not know the
        /// content, AppID stays empty and TerminateApp logs and returns. TerminateApp is started
        /// without being awaited, so true means the request was issued, not that the app has
        /// stopped.
        /// </summary>
        public bool Terminate(RequestFullScreen info)
        {
            if (info == null)
            {
                ArtLog.E("RequestFullScreen is null.");
                return false;
            }

            if (info.Content == null)
            {
                ArtLog.E("RequestFullScreen Content is null");
                return false;
            }

            ArtLog.I("UnSet BG App Content " + info.Content.AppID);

            if (string.IsNullOrWhiteSpace(info.Content.AppID))
            {
                try
                {
                    info.Content.AppID = this.appDB.GetAppId(info.Content.ContentID);
                    ArtLog.I("this app already installed " + info.Content.AppID);
                }
                catch (DownLoadableAppException e)
                {
                    ArtLog.I("Was don't know this app information yet : " + info.Content.AppID + ", " + e.Message);
                }
            }

            TerminateApp(info.Content.AppID, info.Context);
            return true;
        }

        /// <summary>
        /// Returns false for a null target or when no AppID can be found, and otherwise true as
        /// soon as the uninstall is requested, before it completes. Only
        /// WAS_EVENT_UNINSTALL_SUCCESS is handled in the callback; other callback types are
        /// ignored.
        /// </summary>
        public bool Uninstall(Content targetApp)
        {
            if (targetApp == null)
            {
                ArtLog.I("target app is null");
                return false;
            }

            if (string.IsNullOrWhiteSpace(targetApp.AppID))
            {
                try
                {
                    targetApp.AppID = this.appDB.GetAppId(targetApp.ContentID);
                }
                catch (DownLoadableAppException e)
                {
                    ArtLog.I("Cannot get AppID of [" + targetApp.ContentID + "] : " + e.Message);
                    return false;
                }
            }

            ArtLog.I("==============> Uninstall : " + targetApp.AppID + " (content id is " + targetApp.ContentID + ")");

            AppManager appManager = new AppManager();
            InstallControl installInfo = new InstallControl(targetApp.AppID);
            AppManager.InstallEventHandler installNotify = new AppManager.InstallEventHandler(delegate (
                string storeId,
                AppManager.CallBackEventType type,
                int progress,
                AppManager.ErrorCodeEnum errorcode,
                IntPtr userData)
            {
                if (type == AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS)
                {
                    ArtLog.I("==============> Uninstall Success ");
                    // AppID is cleared on the same Content object, so a later launch of this
                    // content goes through InstallContent's lookup and install path again.
                    targetApp.AppID = "";
					ContentEvent.ContentEventArgs e = new ContentEvent.ContentEventArgs()
					{
						EvtParam = targetApp,
						EvtType = ContentEvent.ContentEventTypes.UninstallSuccess
					};

					ContentEvent.NotiContentEvent(this, e);
				}
            });

            appManager.Uninstall(installInfo, installNotify);

            return true;
        }

        /// <summary>
        /// Both handled event types need a string payload and are relayed to the running content
        /// through AmbientContentMessageControl. A non-string param returns false, and any other
        /// event type is ignored and returns true.
        /// </summary>
        public bool SetEvent(DataManagement.ContentEventTypes eventType, object param)
        {
            ArtLog.E($"Event type : {eventType}");

            switch (eventType)
            {
                case DataManagement.ContentEventTypes.CustomFontChanged:
                    if (param is string customFont)
                    {
                        ArtLog.E("Message : " + customFont);
                        AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.CustomSettingChanged, customFont);
                    }
                    else
                    {
                        ArtLog.E("Invalid param");
                        return false;
                    }
                    break;
                case DataManagement.ContentEventTypes.ResourceIntensityChanged:
                    if (param is string intensity)
                    {
                        ArtLog.E("Message : " + intensity);
                        AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.IntensityChanged, intensity);
                    }
                    else
                    {
                        ArtLog.E("Invalid param");
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Sends TtsStart with no payload to the running content, whatever the request type.
        /// </summary>
        public void EnterTTS(RequestFullScreenType requestType)
        {
            AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.TtsStart, null);
        }

        /// <summary>
        /// Returns true only when it has started the background install flow. An empty ContentID
        /// returns false. An empty AppID that the database can resolve is filled in, together with
        /// the network flag, and returns false after an info update is queued. An AppID the package
        /// manager reports as installed also returns false. Every other case starts the install and
        /// returns true, for example an empty AppID whose content ID makes GetAppId throw.
        /// </summary>
        private bool InstallContent(RequestFullScreen info)
        {
            Content targetApp = info.Content;

            ArtLog.C(" InstallContent start ");
            ArtLog.I("targetApp content id : " + targetApp?.ContentID + " , app id : " + targetApp?.AppID);

            // Without a content ID there is nothing to install from, so the caller goes straight
            // to launching by AppID, which LaunchContentInternal skips if AppID is empty too.
            if (string.IsNullOrWhiteSpace(targetApp?.ContentID))
            {
                ArtLog.I("this app already installed " + targetApp?.ContentID);
                return false;
            }

            if (string.IsNullOrWhiteSpace(targetApp.AppID))
            {
                try
                {
                    targetApp.AppID = appDB.GetAppId(targetApp.ContentID);
                    ArtLog.I("[" + targetApp.ContentID + "] is already installed.");
                    var installedApp = appDB.GetDownloadableApp(targetApp.AppID);
                    if (installedApp != null)
                    {
                        targetApp.UseNetwork = installedApp.IsNetwork;
                    }

                    CommandTask.RequestCommand(DataAPI.DataCommand, new DataUpdateContentInfoCommand(targetApp));
                    return false;
                }
                catch (DownLoadableAppException e)
                {
                    ArtLog.I("Was don't know [" + targetApp.ContentID + "] information yet. Exception : " + e.Message);
                }
            }
            else
            {
                try
                {
                    // The installed-application info is disposed by the using block; an exception
                    // from the lookup is treated as "not installed" and falls through to the
                    // install.
                    using (var applicationInfo = ApplicationManager.GetInstalledApplication(targetApp.AppID))
                    {
                        if (applicationInfo != null)
                        {
                            ArtLog.I("this app already installed [" + targetApp.ContentID + "][" + targetApp.AppID + "]");
                            return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    ArtLog.I("[" + targetApp.AppID + "] is not installed by package manager. this will be installed. Exception : " + e.Message);
                }
            }

            ArtLog.I("Install [" + targetApp.ContentID + "]");

            // The outer worker polls for /run/was_ready every 50 ms with no time limit. Only after
            // the file exists does it queue the actual install work on a second worker.
            FSParallelThread.Task(o =>
            {
                var was_ready = File.Exists("/run/was_ready");
                ArtLog.E($" was ready :{was_ready}");
                while (was_ready == false)
                {
                    Thread.Sleep(50);
                    if (File.Exists("/run/was_ready"))
                    {
                        ArtLog.E(" WAS READY!!!!!!!!!!");
                        break;
                    }
                }

                FSParallelThread.Task(ob =>
                {
                    DownloadableApp installedApp = null;
                    try
                    {
                        // A DownLoadableAppException leaves installedApp null, which
                        // HandleInstalledAppStatus then judges against the database sync state.
                        // AppID may still be empty at this point.
                        installedApp = this.appDB.GetDownloadableApp(targetApp.AppID);
                        ArtLog.I($"[{targetApp.AppID}] is existed. this install status is 1 : {installedApp?.InstallState}");
                    }
                    catch (DownLoadableAppException)
                    {
                        ArtLog.I("[" + targetApp.AppID + "] is not existed in WAS DB. this will be installed.");
                    }

                    // The handler is stored per content ID so that the cancel handling in
                    // NotifyInstallStatus can register the same handler again with MonitorInstall.
                    var notify = new AppManager.InstallEventHandler(delegate (string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
                    {
                        NotifyInstallStatus(storeId, type, progress, errorcode, appDB, targetApp, info);
                    });
                    // The handler must be stored before HandleInstalledAppStatus runs, because
                    // that call fetches it again through GetInstallNotify.
                    lock (installNotifyMap)
                    {
                        installNotifyMap[targetApp.ContentID] = notify;
                    }

                    HandleInstalledAppStatus(installedApp, appDB, targetApp, info);
                    return null;
                });
                return null;
            });
            return true;
        }

        /// <summary>
        /// Handles callbacks for one content and is also called directly with INSTALL_SUCCESS by
        /// HandleInstalledAppStatus. Events whose store ID differs from targetApp.ContentID are
        /// dropped, so a handler shared by several installs acts only on its own content.
        /// </summary>
        private void NotifyInstallStatus(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, AppDB appDB, Content targetApp, RequestFullScreen requestFullScreenInfo)
        {
            AppManager.CallBackEventType currentCallbackType = type;

            ArtLog.E($"StoreID : {storeId} , CallBackEventType : {type} , ErroCode : {errorcode}");

            if (storeId != targetApp.ContentID)
            {
                return;
            }

            switch (currentCallbackType)
            {
                case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_FAIL:
                    ArtLog.E($"fail of downlading App : {targetApp.ContentID} , error code : {errorcode} , thread id : {Thread.CurrentThread.ManagedThreadId}");

                    // A canceled download is treated as a restart. InstallStart is raised again,
                    // then any existing monitor is cancelled before MonitorInstall registers the
                    // stored handler, so one handler stays attached. A failure to register is only
                    // logged.
                    if (errorcode == AppManager.ErrorCodeEnum.WAS_ERROR_CANCELED)
                    {
                        ContentEvent.ContentEventArgs eventArgsclick = new ContentEvent.ContentEventArgs()
                        {
                            EvtType = ContentEvent.ContentEventTypes.InstallStart,
                            EvtParam = targetApp
                        };

                        ContentEvent.NotiContentEvent(this, eventArgsclick);

                        try
                        {
                            InstallControl InstallInfo = new InstallControl(targetApp.ContentID);
                            AppManager appMgr = new AppManager();
                            ArtLog.E("Register Monitor");
                            appMgr.CancelMonitorInstall(InstallInfo);
                            appMgr.MonitorInstall(InstallInfo, GetInstallNotify(targetApp.ContentID));
                        }
                        catch (Exception)
                        {
                            ArtLog.E("Fail to reigster monitor");
                        }
                    }
                    else
                    {
                        ContentEvent.ContentEventArgs args = new ContentEvent.ContentEventArgs()
                        {
                            EvtType = ContentEvent.ContentEventTypes.InstallError,
                            EvtMessage = targetApp.ContentID
                        };

                        // For other download failures the popup is chosen in order: storage full,
                        // then no network, then server maintenance. The maintenance popup carries
                        // the error code's numeric value as text through Convert.ToUInt32.
                        if (errorcode == AppManager.ErrorCodeEnum.WAS_ERROR_STORAGE_FULL)
                        {
                            args.EvtParam = new InsufficientStorageErrorPopup();
                        }
                        else if (!DataAPI.IsNetworkConnected())
                        {
                            args.EvtParam = new NetworkErrorPopup(true, NetworkErrorPopup.NetworkErrorType.None);
                        }
                        else
                        {
                            args.EvtParam = new ServerMaintenancePopup($"{Convert.ToUInt32(errorcode)}");
                        }

                        ArtLog.E($"WAS error code : {errorcode} , Popup type : {args.EvtParam}");
                        ContentEvent.NotiContentEvent(this, args);
                    }
                    break;

                // Progress, download success and install start are only logged; no event is raised
                // for them.
                case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS:
                    ArtLog.E($"[HW][TOMATO] Start WAS_EVENT_DOWNLOAD_PROGRESS : {targetApp.ContentID}, thread id : {Thread.CurrentThread.ManagedThreadId}");
                    break;

                case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_SUCCESS:
                    ArtLog.E($"[HW][TOMATO] Success WAS_EVENT_DOWNLOAD_SUCCESS : {targetApp.ContentID}, thread id : {Thread.CurrentThread.ManagedThreadId}");
                    break;

                case AppManager.CallBackEventType.WAS_EVENT_INSTALL_START:
                    ArtLog.E($"[HW][TOMATO] Start WAS_EVENT_INSTALL_START : {targetApp.ContentID}, thread id : {Thread.CurrentThread.ManagedThreadId}");
                    break;

                case AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS:
                    //Continue the Call flow
                    ArtLog.E($"[HW][TOMATO] Start WAS_EVENT_INSTALL_SUCCESS : {targetApp.ContentID}, thread id : {Thread.CurrentThread.ManagedThreadId}");
                    // On success the AppID the install assigned is read back, the network flag is
                    // copied from the install record, a content info update is queued and
                    // InstallSuccess is raised with the content ID as its message. Any exception
                    // on the way, such as a failed database lookup, becomes an InstallError with
                    // an "AppDB Fail" popup.
                    try
                    {
                        var appid = appDB.GetAppId(targetApp.ContentID);
                        targetApp.AppID = appid;
                        DownloadableApp installedApp = appDB.GetDownloadableApp(targetApp.AppID);
                        if (installedApp != null)
                        {
                            targetApp.UseNetwork = installedApp.IsNetwork;
                        }

                        ArtLog.E("InitializeApps : " + storeId + ", Content App : " + targetApp.AppID);

                        CommandTask.RequestCommand(DataAPI.DataCommand, new DataUpdateContentInfoCommand(targetApp));
                        ContentEvent.ContentEventArgs eventArgscontent = new ContentEvent.ContentEventArgs()
                        {
                            EvtMessage = targetApp.ContentID,
                            EvtType = ContentEvent.ContentEventTypes.InstallSuccess
                        };

                        ContentEvent.NotiContentEvent(this, eventArgscontent);

                    }
                    catch (Exception e)
                    {
                        ArtLog.E(e.Message);

                        ContentEvent.ContentEventArgs args = new ContentEvent.ContentEventArgs()
                        {
                            EvtType = ContentEvent.ContentEventTypes.InstallError,
                            EvtMessage = targetApp.ContentID
                        };

                        args.EvtParam = new InstallErrorPopup("AppDB Fail");

                        ArtLog.E($"WAS error code : {errorcode} , Popup type : {args.EvtParam}");
                        ContentEvent.NotiContentEvent(this, args);
                    }
                    break;

                // Install failures only tell storage full apart from the rest, which get the
                // numeric error code; unlike download failures, no network check is made.
                case AppManager.CallBackEventType.WAS_EVENT_INSTALL_FAIL:
                    ArtLog.E($"fail of installing App : {targetApp.ContentID} , error code : {errorcode} , thread id : {Thread.CurrentThread.ManagedThreadId}");
                    {
                        ContentEvent.ContentEventArgs args = new ContentEvent.ContentEventArgs()
                        {
                            EvtType = ContentEvent.ContentEventTypes.InstallError,
                            EvtMessage = targetApp.ContentID
                        };

                        if (errorcode == AppManager.ErrorCodeEnum.WAS_ERROR_STORAGE_FULL)
                        {
                            args.EvtParam = new InsufficientStorageErrorPopup();
                        }
                        else
                        {
                            args.EvtParam = new InstallErrorPopup($"{Convert.ToUInt32(errorcode)}");
                        }

                        ArtLog.E($"WAS error code : {errorcode} , Popup type : {args.EvtParam}");
                        ContentEvent.NotiContentEvent(this, args);
                    }
                    break;
            }
        }

        /// <summary>
        /// Decides from the database record and its sync state. An unknown app while sync is not
        /// done raises WASNotReady and installs nothing. State 3, which the log calls installed, is
        /// handled as if the install had just succeeded, and state 2, which the log calls
        /// uninstalling, is only logged. Anything else, including a null record after sync is done,
        /// raises InstallStart and requests the install.
        /// </summary>
        private void HandleInstalledAppStatus(DownloadableApp installedApp, AppDB appDB, Content targetApp, RequestFullScreen requestFullScreenInfo)
        {
            InstallControl InstallInfo = null;
            AppManager appMgr = new AppManager();

            // The sync state is read again on every call, so a request made during sync gets
            // WASNotReady now and can install on a later launch.
            appDB.GetDBSyncStatus(out WASDBSyncState m_cachedAppInfoState);

            ArtLog.E("InitializeApps : " + m_cachedAppInfoState.ToString());

            if (installedApp == null && m_cachedAppInfoState != WASDBSyncState.WAS_DB_SYNC_DONE)
            {
                ArtLog.I($"InitializeApps : " + targetApp.ContentID + " , WASDBSyncState.SETUP_DOING");

                var eventArgs = new ContentEvent.ContentEventArgs()
                {
                    EvtType = ContentEvent.ContentEventTypes.WASNotReady
                };

                ContentEvent.NotiContentEvent(this, eventArgs);
                return;
            }

            // With ?. a missing record gives null, which equals neither 3 nor 2, so a null record
            // that got past the sync check falls to the install branch.
            if (installedApp?.InstallState == 3)
            {
                ArtLog.E("InitializeApps : " + targetApp.ContentID + " / Application ID : " + targetApp.AppID + ", APP_INFO_INSTALL_STATE_INSTALLED");

                if (string.IsNullOrWhiteSpace(targetApp.AppID))
                {
                    targetApp.AppID = appDB.GetAppId(targetApp.ContentID);
                }

                ArtLog.E("this app already installed " + targetApp.AppID);
                NotifyInstallStatus(targetApp.ContentID, AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS, 100, AppManager.ErrorCodeEnum.WAS_ERROR_NONE, appDB, targetApp, requestFullScreenInfo);
            }
            else if (installedApp?.InstallState == 2)
            {
                ArtLog.I("App : " + targetApp.ContentID + ", APP_INFO_INSTALL_STATE_UNINSTALLING");
            }
            else
            {
                ArtLog.I($"App : {targetApp.ContentID}, InstallState : {installedApp?.InstallState}");

                ContentEvent.ContentEventArgs eventArgs = new ContentEvent.ContentEventArgs()
                {
                    EvtType = ContentEvent.ContentEventTypes.InstallStart,
                    EvtParam = targetApp
                };

                ContentEvent.NotiContentEvent(this, eventArgs);

                try
                {
                    InstallInfo = new InstallControl(targetApp.ContentID);
                    // The handler for this content must already be stored, since it was set just
                    // before this call in InstallContent.
                    appMgr.Install(InstallInfo, GetInstallNotify(targetApp.ContentID));
                }
                catch (Exception e)
                {
                    ArtLog.E(e.Message);
                }
            }
        }

        /// <summary>
        /// Returns null when no handler has been stored for the content ID.
        /// </summary>
        private AppManager.InstallEventHandler GetInstallNotify(string contentId)
        {
            lock (installNotifyMap)
            {
                installNotifyMap.TryGetValue(contentId, out var notify);
                return notify;
            }
        }

        /// <summary>
        /// In uneditable mode only the mode string is stored in vconf, and the method returns
        /// without updating the full-screen info. Otherwise it stores "ambient", fills in a default
        /// category when none is set and resolves a missing AppID, logging any error. It then
        /// stamps ExecutionTime and pushes the request through DataAPI.UpdateFullScreenInfo,
        /// passing true on TYPE_TIZEN lifestyle systems.
        /// </summary>
        private void SetLatestContentInfo(RequestFullScreen info, bool isColdBoot = false, bool isContentLaunched = true)
        {
            ArtLog.E("Set Latest Content Info");

            if (info.ExtraData is Dictionary<string, string> launchParams && launchParams.TryGetValue("mode", out string contentType) && contentType.Contains("uneditable"))
            {
                ArtLog.E(" Un Editable mode ");
                VconfKeyUtil.SetVconfString("db/lifestyle/lastcontenttype", contentType);
                return;
            }

            VconfKeyUtil.SetVconfString("db/lifestyle/lastcontenttype", "ambient");

            ArtLog.E($" NEED content launch ?: {isContentLaunched}");

            if (info.Category == null)
            {
                DataAPI.GetDefaultCategory(
                    out Category defaultCat,
                    info.Content.ContentID);

                info.Category = defaultCat;
            }

            if (string.IsNullOrWhiteSpace(info.Content.AppID))
            {
                try
                {
                    info.Content.AppID = DataUtil.AppDBInstance.GetAppId(info.Content.ContentID);
                }
                catch (Exception e)
                {
                    ArtLog.I(e.Message);
                }
            }

            // The timestamp is 14 digits, year first with 24-hour hours, in invariant culture. If
            // CurrentTime throws, the DateTime default value is formatted instead, and the finally
            // block assigns ExecutionTime in either case.
            string currentRealTime = string.Empty;

            try
            {
                DateTime currentLocalTime;
                try
                {
                    currentLocalTime = CurrentTime;
                    currentRealTime = currentLocalTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    currentLocalTime = default(DateTime);
                    currentRealTime = currentLocalTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);

                    ArtLog.I("Fail to get current time. " + e.Message);
                }
            }
            finally
            {
                ArtLog.E("Set latest content StartDate to " + currentRealTime);
                info.Content.ExecutionTime = currentRealTime;
            }

            ArtLog.I(string.Format("SetFullScreen : CategoryID({0}) ContentID({1}) RotationInfo({2}) Type({3})",
                info.Category?.CategoryID, info.Content?.ContentID, info.RotationInfo, info.Type));

            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.TYPE_TIZEN)
            {
                DataAPI.UpdateFullScreenInfo(info, true);
            }
            else
            {
                DataAPI.UpdateFullScreenInfo(info);
            }
        }

        /// <summary>
        /// When no context is given, the running applications are scanned for a matching ID, and
        /// the last match found wins. Exceptions from the scan or the termination are logged, not
        /// passed on.
        /// </summary>
        private async Task TerminateApp(string appId, ApplicationRunningContext context)
        {
            ArtLog.I("============> Start TerminateApp [" + appId + "]");

            if (string.IsNullOrEmpty(appId))
            {
                ArtLog.I("AppID is null or empty");
                return;
            }

            try
            {
                ArtLog.E(" Requested AppID : " + appId);

                if (context == null)
                {
                    var runningAppsContextList = await ApplicationManager.GetRunningApplicationsAsync();
                    ArtLog.E("Get RunningApplication Context List");
                    foreach (var curAppContext in runningAppsContextList)
                    {
                        if (curAppContext.ApplicationId.Equals(appId))
                        {
                            ArtLog.I("Requested AppID : " + appId + " Current AppID : " + curAppContext.ApplicationId);
                            context = curAppContext;
                        }
                    }
                }
                else
                {
                    ArtLog.E(" Context is already existed " + appId + " ");
                }

                Terminate(context);
            }
            catch (Exception e)
            {
                ArtLog.I(e.ToString());
            }
        }

        /// <summary>
        /// Tries at most twice and stops at the first success. In a trace, tryCount 0 runs try one;
        /// after a failure and a 100 ms sleep, tryCount 1 runs try two; tryCount 2 ends the loop.
        /// Failures are logged, never thrown.
        /// </summary>
        private void Terminate(ApplicationRunningContext terminateContext)
        {
            int tryCount = 0;
            bool result = false;
            while (tryCount++ < 2 && !result)
            {
                try
                {
                    ArtLog.I("################## app id : " + terminateContext.ApplicationId);
                    terminateContext.Terminate();
                    result = true;
                }
                catch (Exception e)
                {
                    ArtLog.I(e.ToString());
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Builds an AppControl with the default operation and a fixed set of extras plus selected
        /// launch parameters, then sends the launch. Except on cold boot it records the latest
        /// content, and after the send it queues an execution-time update. An empty AppID returns
        /// before anything is sent and raises no event. Otherwise the finally block always raises
        /// ContentLaunched with launchParam and the result.
        /// </summary>
        private void LaunchContentInternal(RequestFullScreen info, Dictionary<string, string> launchParam = null)
        {
            Content content = info?.Content;
            string appid = content?.AppID;
            if (string.IsNullOrEmpty(appid))
            {
                ArtLog.E("Appid is null or empty");
                return;
            }

            AppControl startControl = new AppControl();
            startControl.ApplicationId = appid;
            startControl.Operation = "http://tizen.org/appcontrol/operation/default";

            // MusicFeasibility becomes "false" when the voice-assistant music status reads
            // "Running" or the caller is one of two music callers, and stays "true" otherwise; a
            // null vconf value counts as not running.
            string musicFeasibility = "true";

            string isBmMusicRunning = Vconf.GetString("memory/voiceassistant-music/status");
            string callerId = null;

            launchParam?.TryGetValue("callerID", out callerId);
            
            if ((isBmMusicRunning?.Equals("Running") ?? false) || callerId == "org.tizen.bmplayer" || callerId == "com.quavilor.tv.voiceassistant-music")
            {
                musicFeasibility = "false";
            }

            // The wallpaper this content would show is used here only to pick the font color sent
            // to the app.
            string wallpaperPath = BGControl.Instance.GetProperWallpaperPath(content, out var bg, out var intensity);
            startControl.ExtraData.Add("FontColor", FontUtil.GetFontColorString(wallpaperPath));
            ArtLog.I(" App ID : " + appid);

            startControl.ExtraData.Add("MusicFeasibility", musicFeasibility);
            startControl.ExtraData.Add("appid", appid);
            startControl.ExtraData.Add("launchapptype", "app");
            startControl.ExtraData.Add("AmbientVersion", "3.0");
            startControl.ExtraData.Add("__K_RELOCATE_BELOW", " ");
            startControl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");

            // Only launchstyle, userData and __NO_RAISE_WINDOW are copied from launchParam. Empty
            // values are skipped, and __NO_RAISE_WINDOW is copied only when it equals "enable".
            if (launchParam != null)
            {
                if (launchParam.TryGetValue("launchstyle", out var launchStyle) && !string.IsNullOrEmpty(launchStyle))
                {
                    startControl.ExtraData.Add("launchstyle", launchStyle);
                }

                if (launchParam.TryGetValue("userData", out var userData) && !string.IsNullOrEmpty(userData))
                {
                    startControl.ExtraData.Add("userData", userData);
                }

                if (launchParam.TryGetValue("__NO_RAISE_WINDOW", out var noRaiseWindow) && noRaiseWindow == "enable")
                {
                    startControl.ExtraData.Add("__NO_RAISE_WINDOW", "enable");
                }
            }

            bool launchResult = true;

            try
            {
                ArtLog.C("Init Message Handling");
                // Message handling for this request is set up before the launch request is sent.
                AmbientContentMessageControl.Instance.InitializeMessage(info);

                // On the main thread during a black-window transition, SendLaunchRequest runs on a
                // worker. The code below then goes on without waiting for it, and an exception
                // thrown inside the worker lambda is not caught by this try.
                if (BlackWindowControl.Instance.CurWindType != TransitionType.None && Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
                {
                    FSParallelThread.Task(o =>
                    {
                        ArtLog.C("[Start] SendLaunchRequest : " + startControl.ApplicationId);
                        ArtLog.H("[HW] Launch App : " + startControl.ApplicationId);
                        AppControl.SendLaunchRequest(startControl);
                        ArtLog.C("[Complete] SendLaunchRequest : " + startControl.ApplicationId);
                        return true;
                    });
                }
                else
                {
                    ArtLog.C("[Start] SendLaunchRequest : " + startControl.ApplicationId);
                    ArtLog.H("[HW] Launch App : " + startControl.ApplicationId);
                    AppControl.SendLaunchRequest(startControl);
                    ArtLog.C("[Complete] SendLaunchRequest : " + startControl.ApplicationId);
                }


                // Cold boot leaves the latest-content record unchanged here, as it does in
                // LaunchContent.
                if (info.ExtraData is string && info.ExtraData.Equals("coldboot"))
                {
                    ArtLog.E(" ColdBoot");
                }
                else
                {
                    SetLatestContentInfo(info);
                    ArtLog.C(" SetLatestContentInfo ");
                }

                // Logs every extra as newline-separated "key : value" pairs.
                var keyCollection = startControl.ExtraData.GetKeys();
                var keyList = keyCollection?.ToList();
                if (keyList != null)
                {
                    string s = string.Empty;
                    foreach (var key in keyList)
                    {
                        if (startControl.ExtraData.TryGet(key, out string value))
                        {
                            s = s + "\n" + key + " : " + value;
                        }
                    }
                    ArtLog.E(s);
                }

                // Queued only when nothing above threw, so a failed launch does not update the
                // execution time.
                CommandTask.RequestCommand(DataAPI.DataCommand, new DataUpdateContentExecutionTimeCommand(content.ContentID));
            }
            catch (Exception e)
            {
                launchResult = false;

                // A rejected or timed-out launch during cold boot or instant-on still counts as
                // success if the app is running anyway. Other rejections are only logged and do
                // not record the latest content.
                if (e is LaunchRejectedException || e is TimeoutException)
                {
                    if (info.ExtraData is string launchType && (launchType.Equals("coldboot") || launchType.Equals("instanton")) && ApplicationManager.IsRunning(appid))
                    {
                        ArtLog.E("Launch rejected, but [" + appid + "] is running !!!");
                        launchResult = true;
                    }
                    else
                    {
                        ArtLog.E(e.ToString());
                    }
                }
                else
                {
                    ArtLog.E(e.ToString());

                    // Any other exception still records the request as the latest content, except
                    // on cold boot.
                    if (info.ExtraData is string && info.ExtraData.Equals("coldboot"))
                    {
                        ArtLog.E(" ColdBoot");
                    }
                    else
                    {
                        SetLatestContentInfo(info);
                    }
                }
            }
            finally
            {
                ContentEvent.ContentEventArgs eventDatas = new ContentEvent.ContentEventArgs()
                {
                    EvtType = ContentEvent.ContentEventTypes.ContentLaunched,
                    EvtParam = launchParam,
                    Result = launchResult
                };
                ContentEvent.NotiContentEvent(this, eventDatas);
            }
        }


        /// <summary>
        /// Returns true with networkStatus false when a check is needed: the content uses the
        /// network or has no AppID. Returns false with networkStatus true for a network-free
        /// content with an AppID, and false with false for null content. For example, UseNetwork
        /// false with AppID "a" gives false/true, so Launch skips the check.
        /// </summary>
        private bool IsNeedToCheckNetworkStatus(Content content, out bool networkStatus)
        {
            if (content == null)
            {
                FSLogger.Error("ContentApp is null");
                networkStatus = false;
                return false;
            }

            var isUseNetwork = content.UseNetwork;
            FSLogger.CheckTime(
                $"Content[{content.ContentID}({content.ContentName})] AppID : {content.AppID} , UseNetwork: {content.UseNetwork}");

            // Custom App의 경우 AppID가 없기 때문에 네트워크 상태 확인 부분을 일시적으로 막습니다.
            if (!isUseNetwork && !string.IsNullOrEmpty(content.AppID))
            {
                FSLogger.Error("Dont need to check network. It is possible to launch !");
                networkStatus = true;
                return false;
            }

            networkStatus = false;
            return true;
        }

        /// <summary>
        /// When no check is needed, the out value from IsNeedToCheckNetworkStatus is returned: true
        /// for a network-free app with an AppID, false for null content. Otherwise the DataAPI
        /// check runs with the retry limit. ConfigureAwait(false) keeps the continuation off the
        /// caller's context, so Launch's worker can block on .Result.
        /// </summary>
        private async Task<bool> CheckNetworkStatusAsync(Content content, int retryLimitCount)
        {
            if (IsNeedToCheckNetworkStatus(content, out var result))
            {
                result = await DataAPI.CheckNetworkConnectedStatusAsync(retryLimitCount).ConfigureAwait(false);
            }

            return result;
        }
    }
}
