/*
 * Routes an incoming ReceivedAppControl to one startup path of the app. StartArtBeforInit handles
 * early work: it can redirect to the welcome app, and for "artboot" it waits briefly for a boot
 * marker file and shows a booting loading view. StartArt resets return data and key grabs, then
 * picks the first route that matches: migration loading, "init" background mode, special callers,
 * a JSON deeplink, or a handler looked up by the "mode" extra. Deeplinks resolve to an
 * EntranceInfo whose EntranceType selects a handler, and failures become an Invalid entrance
 * passed to MainControl.Start.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Define = Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class LaunchControl
    {
        private const string PROMOTINO_APP_ID = "yL49PNFmjW.PromotionApp";
        private const string NOTIFICATION_APP = "com.quavilor.tv.notification-app";
        private const string ALERT_SYSPOPUP = "org.tizen.alert-syspopup";
        /// <summary>
        /// Mode strings are matched case-sensitively. StartArt creates a new handler instance per
        /// launch by reflection, so each listed type needs a parameterless constructor. A mode that
        /// is missing here or empty falls back to DefaultHandler.
        /// </summary>
        private readonly Dictionary<string, Type> launchModeToHandler = new Dictionary<string, Type>
        {
            { "artboot", typeof(ArtBootHandler) },
            { "oobe_subscription", typeof(OOBESubscriptionHandler) },
            { "launch_app", typeof(LaunchAppHandler) },
            { "fullscreen", typeof(FullScreenHandler) },
            { "fullscreen-forced", typeof(FullScreenForcedHandler) },
            { "image", typeof(ImageHandler) },
            { "slideshow", typeof(SlideShowHandler) },
            { "preview", typeof(PreviewHandler) },
            { "exit", typeof(ExitHandler) },
            { "demo", typeof(DemoHandler) },
            { "membership", typeof(MembershipHandler) },
            { "instanton", typeof(InstantOnHandler) },
            { "dump", typeof(DumpHandler) },
            { "test", typeof(TestHandler) },
            { "image_copied", typeof(ImageCopiedHandler) },
            { "clone", typeof(CloneHandler) }
        };
        /// <summary>
        /// Deeplink entrance types are mapped to handler types and created by reflection per
        /// launch. Types not listed here, such as Migration or Invalid, fall back to
        /// DefaultDeeplinkHandler.
        /// </summary>
        private readonly Dictionary<EntranceType, Type> launchDeeplinkToHandler = new Dictionary<EntranceType, Type>
        {
            { EntranceType.FTE, typeof(FTEDeeplinkHandler) },
            { EntranceType.FullArt, typeof(FullArtDeeplinkHandler) },
            { EntranceType.Membership, typeof(MembershipDeeplinkHandler) },
            { EntranceType.PaymentInfo, typeof(PaymentInfoDeeplinkHandler) },
            { EntranceType.Recent, typeof(RecentDeeplinkHandler) },
            { EntranceType.Routine, typeof(RoutineDeeplinkHandler) },
            { EntranceType.SlideShow, typeof(SlideshowDeeplinkHandler) },
            { EntranceType.Uneditable, typeof(UneditableDeeplinkHandler) },
            { EntranceType.VideoPlayer, typeof(VideoPlayerDeeplinkHandler) }
        };

        private LaunchControl()
        {
            ArtLog.C("Constructor");
        }
        ~LaunchControl() { }

        public static LaunchControl Instance { get; } = new LaunchControl();

        /// <summary>
        /// Returns true only when the launch was redirected to the welcome app; every other path
        /// returns false.
        /// </summary>
        public bool StartArtBeforInit(ReceivedAppControl arg, MainControl mainControl)
        {
            ArtLog.C("StartArtBeforInit Start");

            bool ret = false;

            string launchMode = string.Empty;
            // When ExtraData is null the lookup is skipped and launchMode stays empty.
            arg.ExtraData?.TryGet("mode", out launchMode);
            ArtLog.E("launchMode : " + launchMode);

            // During an Android standby wakeup, a launch that IsValidLaunch rejects starts the
            // welcome-mode app, and nothing else in this method runs.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.ANDROID_STANDBY_WAKEUP && !IsValidLaunch(launchMode))
            {
                ArtLog.E("================ launch welcome =======================");
                ExApplicationControl.LaunchApp("org.tizen.welcome-mode", null);
                return true;
            }

            if (launchMode == "artboot")
            {
                LoadingBackgroundTypes bgType = LoadingBackgroundTypes.LifestyleBG;
                string lastContentType;
                VconfKeyUtil.GetVconfString("db/lifestyle/lastcontenttype", out lastContentType);
                ArtLog.E("### lastContentType : " + lastContentType);
                // The null-safe comparison keeps the lifestyle background when the vconf value is
                // missing. Only "ambient" switches the background to transparent.
                if (lastContentType?.Equals("ambient") == true)
                {
                    ArtLog.E("Ambient Cold boot");
                    bgType = LoadingBackgroundTypes.Transparent;
                }
                // The loading view is created only when no visible focused view exists. Before
                // that, the calling thread polls for the marker file up to 20 times with 100 ms
                // sleeps, about two seconds in all. The view is created whether the file appeared
                // or not.
                if (!ViewControl.Instance.IsVisibleFocusedViewExist())
                {
                    try
                    {
                        for (var cnt = 0; cnt < 20; cnt++)
                        {
                            if (File.Exists("/tmp/fastlogo_done"))
                            {
                                ArtLog.E("File Exists /tmp/fastlogo_done");
                                break;
                            }
                            Thread.Sleep(100);
                            ArtLog.E("Waiting for /tmp/fastlogo_done..");
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure while polling is logged, and the booting view is still created
                        // below.
                        ArtLog.Exception(e);
                    }
                    ViewControl.Instance.CreateView(
                      new LoadingViewInfo(
                          ViewTypes.Loading, null, null,
                          new LoadingInfo
                          {
                              LoadingType = LoadingTypes.Booting,
                              BackgroundType = bgType
                          }), false);
                }
            }

            ArtLog.C("StartArtBeforInit End");
            return ret;
        }

        public void StartArt(ReceivedAppControl arg, MainControl mainControl)
        {
            string launchMode = string.Empty;
            arg.ExtraData?.TryGet("mode", out launchMode);
            ArtLog.E("launchMode : " + launchMode);

            // The return data is reset on every launch. Caller and mode are recorded again only
            // for launches that get past the caller switch below.
            MainControlData.ReturnData.Reset();

            // When all keys are grabbed, every mode except "exit" and "init" releases them.
            // Lifestyle keys are grabbed again only if the window is resumed. The "init" mode
            // grabs lifestyle keys later in DoInitLaunchModeAction.
            if (KeyUtil.CurrentKeyGrabType == KeyGrabTypes.All && launchMode != "exit" && launchMode != "init")
            {
                KeyUtil.UnGrabAllKeys();

                if (WindowControl.Instance.IsResumed)
                {
                    KeyUtil.GrabLifestyleKeys();
                }
            }

            mainControl.StopExitTimer();

            KPILogUtil.SetDeepLinkGroupTag(string.Empty);

            string migraionValue;
            // A non-empty migration preference overrides every mode, caller and deeplink,
            // including "init".
            if (PreferenceUtil.GetPreference(MigrationStatusDefine.key, out migraionValue) && !string.IsNullOrEmpty(migraionValue))
            {
                mainControl.StartWithLaunchMigrationLoading(new EntranceInfo(EntranceType.Migration));
                return;
            }

            string key = "";

            // The "init" mode returns before the power-key timers, the survival duration and the
            // view destruction below. DoInitLaunchModeAction sets its own survival duration.
            if (launchMode == "init")
            {
                DoInitLaunchModeAction(arg, mainControl);
                return;
            }

            // A launch from the power key starts the guide timer; any other entry point stops it.
            if (arg != null && arg.ExtraData?.TryGet("entry_point", out key) == true && key?.Equals("power_key") == true)
            {
                MainControlUtil.CheckPowerButtonGuideTimer();
            }
            else
            {
                MainControlUtil.StopPowerButtonCheckTimer();
            }

            mainControl.ServivalDu = BgServivalDuration.Always;

            var caller = arg.CallerApplicationId ?? string.Empty;

            ArtLog.E("caller : " + caller);

            // Views are kept for the "dump" and "test" debug modes, for "artboot" (which keeps a
            // loading view made by StartArtBeforInit), for "image_copied", and for alert popup
            // callbacks. Every other launch starts from an empty view stack.
            if (!IsDebugLaunchMode(launchMode) && launchMode != "artboot" && launchMode != "image_copied" && caller != ALERT_SYSPOPUP)
            {
                ViewControl.Instance.DestroyAllView();
            }

            switch (caller)
            {
                // The promotion app caller always opens membership and skips the deeplink and mode
                // handling.
                case PROMOTINO_APP_ID:
                    mainControl.StartWithLaunchMembership();
                    return;

                case NOTIFICATION_APP:
                    // From the notification app, only a RUN_ROUTINE operation continues into
                    // normal handling. Any other operation just refreshes the routine status and
                    // the latest content start date, then stops.
                    if (IsLaunchWithNoti(arg))
                    {
                        break;
                    }
                    else
                    {
                        AmbientRoutineControl.Instance.UpdateRoutineStatus(true);
                        AmbientRoutineControl.Instance.UpdateLatestContentStartDate(true);
                        return;
                    }

                case ALERT_SYSPOPUP:
                    // Both values stay empty when the extra is absent, and are passed to
                    // MainControl as they are.
                    string button = string.Empty;
                    string userparam = string.Empty;
                    arg.ExtraData?.TryGet("button", out button);
                    arg.ExtraData?.TryGet("user_param", out userparam);
                    mainControl.StartByAlertSysPopup(button, userparam);
                    return;

                default:
                    ArtLog.I("default case");
                    break;
            }

            MainControlData.ReturnData.SetCallerAppID(caller);
            MainControlData.ReturnData.SetLaunchMode(launchMode);

            string deeplink;
            // A non-empty "PayLoad" or "deeplink" extra takes priority over the "mode" handler
            // table.
            if (CheckDeepLinkMode(out deeplink, arg))
            {
                DeepLinkInfo deepLnkInfo;
                try
                {
                    deepLnkInfo = JsonConvert.DeserializeObject<DeepLinkInfo>(deeplink);
                }
                catch (Exception e)
                {
                    ArtLog.E(e.ToString());
                    var entInfo = new EntranceInfo(EntranceType.Invalid);
                    entInfo.ErrorType = ErrorDefine.ErrorType.INVALD_DEEPLINK;
                    mainControl.Start(entInfo);
                    return;
                }
                var command = deepLnkInfo?.Command ?? string.Empty;
                // The command match ignores case, but the content type match is exact. For
                // example, "FullScreen" with content type "IMAGE" takes the deferred path,
                // "fullscreen" with "ROUTINE" runs at once, and "recent" is always deferred.
                if ((command.Equals("fullscreen", StringComparison.InvariantCultureIgnoreCase) &&
                    deepLnkInfo?.ContentType != "ROUTINE") ||
                    command.Equals("recent", StringComparison.InvariantCultureIgnoreCase))
                {
                    ArtLog.E("FULLSCREEN && NOT ROUTINE || RECENT. Blackwind is shown before getcontent in this case");
                    WindowControl.Instance.PreRaiseMainWindow();
                    // After the main window is pre-raised, LaunchDeepLink runs later from the
                    // FSEventManager queue at low priority instead of on this call.
                    FSEventManager.Send((FSEventManager.FunctionCallback<FSEventManager.Priority>)(ob =>
                    {
                        LaunchDeepLink(deepLnkInfo, mainControl);
                    }), FSEventManager.Priority.LOW);
                }
                else
                {
                    LaunchDeepLink(deepLnkInfo, mainControl);
                }
            }
            else
            {
                try
                {
                    LaunchModeHandlerBase handler = null;
                    Type handlerType;

                    if (!string.IsNullOrEmpty(launchMode) && launchModeToHandler.TryGetValue(launchMode, out handlerType))
                    {
                        handler = Activator.CreateInstance(handlerType) as LaunchModeHandlerBase;
                    }
                    else
                    {
                        handler = new DefaultHandler();
                    }

                    // The "as" cast yields null for a mapped type that is not a
                    // LaunchModeHandlerBase, and then nothing runs. A handler exception is only
                    // logged, with no fallback start.
                    handler?.Invoke(arg, mainControl);
                }
                catch (Exception ex)
                {
                    ArtLog.E(ex.ToString());
                }
            }
        }

        /// <summary>
        /// When both keys are set, "PayLoad" wins over "deeplink". An empty string counts as
        /// absent.
        /// </summary>
        private bool CheckDeepLinkMode(out string deepLinkInfo, ReceivedAppControl arg)
        {
            string payload;
            if (this.GetValue(out payload, "PayLoad", arg))
            {
                deepLinkInfo = payload;
                return true;
            }

            string deeplink;
            if (this.GetValue(out deeplink, "deeplink", arg))
            {
                deepLinkInfo = deeplink;
                return true;
            }

            deepLinkInfo = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns true only for a non-empty value. The value is logged whether or not it is found.
        /// </summary>
        private bool GetValue(out string value, string key, ReceivedAppControl arg)
        {
            value = string.Empty;
            arg.ExtraData?.TryGet(key, out value);

            ArtLog.E(key + "(" + value + ")");

            if (!string.IsNullOrEmpty(value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The checks run in order. "init", "oobe_subscription" and "launch_app" are always valid.
        /// If the FrameTV flag read succeeds and reports no flag, the result depends only on
        /// whether preinstall content exists. A failed flag read falls through to the wizard check,
        /// where PNP setup is invalid. Every other case is valid.
        /// </summary>
        private bool IsValidLaunch(string launchMode)
        {
            if (launchMode == "init" ||
                launchMode == "oobe_subscription" ||
                launchMode == "launch_app")
            {
                ArtLog.I("No need to check preinstall file.");
                return true;
            }

            bool flagExists;
            if (DataAPI.IsExistFrameTVFlag(out flagExists) && !flagExists)
            {
                bool isExist;
                DataAPI.IsExistPreinstallContent(out isExist);
                // Only the out value is used; the call's return value is ignored.
                if (isExist) return true;

                ArtLog.E("No Exist FrameTVFlag & PREINSTALL!!!");
                return false;
            }

            string wizardMode;
            if (
                VconfKeyUtil.GetVconfString("memory/wizard/wizard_mode", out wizardMode) &&
                wizardMode == "PNP_SETUP")
            {
                ArtLog.E("During PNP Setup!");
                return false;
            }

            return true;
        }

        public void LaunchDeepLink(DeepLinkInfo deepLinkInfo, MainControl mainControl)
        {
            try
            {
                ArtLog.I("+" + deepLinkInfo?.Command + ", " + deepLinkInfo?.ID + ", " + deepLinkInfo?.Mode);

                EntranceInfo entInfo;
                // A false result becomes WRONG_DEEPLINK_PARAMETER on the returned entrance, or on
                // a new Invalid one when none came back.
                if (DeepLinkControl.Instance.GetEntranceInfo(out entInfo, deepLinkInfo))
                {
                    ArtLog.E(string.Format("{0}", entInfo.EntType));

                    LaunchDeeplinkHandlerBase handler = null;
                    Type handlerType;

                    if (launchDeeplinkToHandler.TryGetValue(entInfo.EntType, out handlerType))
                    {
                        handler = Activator.CreateInstance(handlerType) as LaunchDeeplinkHandlerBase;
                    }
                    else
                    {
                        handler = new DefaultDeeplinkHandler();
                    }

                    handler?.Invoke(mainControl, deepLinkInfo, entInfo);
                }
                else
                {
                    if (entInfo == null) entInfo = new EntranceInfo(EntranceType.Invalid);
                    entInfo.ErrorType = ErrorDefine.ErrorType.WRONG_DEEPLINK_PARAMETER;
                    mainControl.Start(entInfo);
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                var entInfo = new EntranceInfo(EntranceType.Invalid);
                entInfo.ErrorType = ErrorDefine.ErrorType.INVALD_DEEPLINK;
                mainControl.Start(entInfo);
            }
        }

        /// <summary>
        /// True only for "dump" and "test". These modes keep the current views in StartArt.
        /// </summary>
        public bool IsDebugLaunchMode(string launchMode)
        {
            if (launchMode == "dump" ||
                    launchMode == "test")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only for the "RUN_ROUTINE" operation. A null request, "SKIP_ROUTINE" or any
        /// other operation gives false.
        /// </summary>
        public bool IsLaunchWithNoti(ReceivedAppControl appControl)
        {
            bool isLaunchWithNotification = false;
            if (appControl != null)
            {
                switch (appControl.Operation)
                {
                    case "SKIP_ROUTINE":
                        ArtLog.E("User Select Skip Routine ");
                        isLaunchWithNotification = false;
                        break;
                    case "RUN_ROUTINE":
                        ArtLog.E("User Select Run Routine ");
                        isLaunchWithNotification = true;
                        break;
                    default:
                        break;
                }
            }
            return isLaunchWithNotification;
        }

        /// <summary>
        /// The duration extra is compared exactly: "serversync" and "postsettinginfo" pick their
        /// survival modes, and "postsettinginfo" also posts the ambient setting. Anything else,
        /// including a missing extra, means Always.
        /// </summary>
        private void DoInitLaunchModeAction(ReceivedAppControl arg, MainControl mainControl)
        {
            string duration = string.Empty;
            arg.ExtraData?.TryGet("duration", out duration);
            if (string.Equals(duration, "serversync"))
            {
                mainControl.ServivalDu = BgServivalDuration.ServerSync;
            }
            else if (string.Equals(duration, "postsettinginfo"))
            {
                mainControl.ServivalDu = BgServivalDuration.PostingToMobile;
                DataAPI.PostAmbientSetting(true);
            }
            else
            {
                mainControl.ServivalDu = BgServivalDuration.Always;
            }

            string langChanged = string.Empty;
            arg.ExtraData?.TryGet("languageChanged", out langChanged);
            // A server sync with UpdateAll is queued only when the flag is exactly "true" and the
            // language vconf read gives a non-empty value.
            if (langChanged == "true")
            {
                ArtLog.E("lang changed");
                string lang;
                if (
                VconfKeyUtil.GetVconfString("db/menu_widget/language", out lang) &&
                !string.IsNullOrEmpty(lang))
                {
                    CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataRequestServerSyncCommand(ServerSyncType.UpdateAll, null, lang));
                }
            }

            // Posting makes the lifestyle key grab run on the main thread after this method
            // returns, whatever thread called it.
            MainThreadUtil.MainContext.Post(obj =>
            {
                KeyUtil.GrabLifestyleKeys();
            }, null);
        }
    }

    /// <summary>
    /// Carries the chosen entry point into MainControl.Start and the deeplink handlers. EntType and
    /// ErrorType can be changed after construction; the category, content and deeplink stay as
    /// given and default to null.
    /// </summary>
    class EntranceInfo
    {
        public EntranceType EntType { get; set; }
        public DataManagement.Category CategoryInfo { get; }
        public DataManagement.Content ContentInfo { get; }
        public DeepLinkInfo DeepLinkInfo { get; }
        public DataManagement.ErrorDefine.ErrorType ErrorType { get; set; }

        public EntranceInfo(EntranceType type, DataManagement.Category category = null, DataManagement.Content content = null, DeepLinkInfo info = null)
        {
            EntType = type;
            CategoryInfo = category;
            ContentInfo = content;
            DeepLinkInfo = info;
        }
    }
}
