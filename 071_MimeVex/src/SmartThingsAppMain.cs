/*
 * Runs the app's Tizen NUI lifecycle: it starts the process, turns each incoming app control into
 * a launch mode, and drives one shared AppMainPage through its setup stages. OnCreate clears
 * cached data after a device reset, records the menu language and builds the page through Init.
 * OnAppControlReceived classifies the launch with GetLaunchMode, then builds the root layout when
 * the mode needs a UI. OnResume binds the page the first time a layout exists and refreshes it on
 * each resume. The fields rootLayout, appMainPageBinded and isNeededToInitUI carry state between
 * these callbacks, and RuntimeConfig.Instance.Mode carries the launch mode into OnPause.
 */
using MimeVex.ExtraService;
using MimeVex.STComponent.CustomCard;
using MimeVex.STPage;
using MimeVex.Utility;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Config.Data;
using RendaVan.STMapModel;
using RendaVan.STMapModel.Communication;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using System;
using System.Collections.Generic;
using System.IO;
using DirectoryInfo = System.IO.DirectoryInfo;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static ZenlaLix.Common.Logger;
using static Tizen.TV.Service.Sso.Sso;

namespace MimeVex
{
    class SmartThingsAppMain : FluxApplication
    {
        /// <summary>
        /// Created once by Init during OnCreate; every later call reaches it through "?." so a
        /// missing page skips the step rather than throwing.
        /// </summary>
        private AppMainPage appMainPage;

        /// <summary>
        /// Set once OnResume has bound the page, so binding, tab setup and header drawing run only
        /// on the first qualifying resume.
        /// </summary>
        private bool appMainPageBinded;

        /// <summary>
        /// Built by the first app control that needs a UI; a non-null value makes later such app
        /// controls just show the window again.
        /// </summary>
        Tizen.TV.FLUX.Component.RootLayout rootLayout;

        /// <summary>
        /// Reset to true for every app control; map, multiview, normal, abort and unknown launches
        /// clear it, which makes OnResume skip the UI and keep the app in the background.
        /// </summary>
        private bool isNeededToInitUI = true;

        /// <summary>
        /// Requests an opaque window from the NUI base class.
        /// </summary>
        public SmartThingsAppMain() : base(NUIApplication.WindowMode.Opaque)
        {
        }
        protected override void OnCreate()
        {
            PerformanceChecker.AddHwClockTrace("STAPP_PERF:OnCreate Start");
            var perfTrace = PerformanceChecker.Start();

            // The trailing number is passed to the logger with the color options; its meaning is
            // defined by the logger.
            Logger.Info("[STAPP_PERFORMANCE] OnCreate() Start", LogColor.Magenta, LogColor.Underline, LogColor.Bold, 40);
            Logger.Info($"SmartThings NUI App Version : {Tizen.Applications.Application.Current.Version}");

            string currentSelectedLanguage = VconfTool.GetSelectedMenuLanguage();
            Logger.Info($"Current selected language : {currentSelectedLanguage}");
            // The reset check and cache cleanup run before Init, so the page and its components
            // start without stale databases, maps or icon folders.
            if (IsTargetReset())
            {
                Logger.Info($"Target is reset. Remove all cache data.");
                ResetAllData();
            }

            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

            // Stored before the UI is built; OnLocaleChanged compares against this value to decide
            // whether to exit.
            RuntimeConfig.Instance.CurrentSelectedLanguage = currentSelectedLanguage;

            base.OnCreate();
            Init();
            // A fresh process starts unbound; the first OnResume after a layout exists does the
            // binding.
            appMainPageBinded = false;

            PerformanceChecker.End(perfTrace, "OnCreate End");
            PerformanceChecker.AddHwClockTrace("STAPP_PERF:OnCreate End");
        }

        /// <summary>
        /// Attached to the map communication done event for map-view launches; it asks ExitManager
        /// to end the app on behalf of the map communication requester only.
        /// </summary>
        private void OnRequestExitFromMapComminication(object sender, EventArgs e)
        {
            Logger.Start();
            ExitManager.GetInstance().RequestExit(ExitRequester.MapComminicationOnly);
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            PerformanceChecker.AddHwClockTrace("STAPP_PERF:OnAppControlReceived Start");
            var perfTrace = PerformanceChecker.Start();

            Logger.Info("[STAPP_PERFORMANCE] OnAppControlReceived() Start", LogColor.Magenta, LogColor.Underline, LogColor.Bold, 78);
            Logger.Info($"SmartThings NUI App Version : {Tizen.Applications.Application.Current.Version}");

            // Do not delete this line
            base.OnAppControlReceived(e);

            // GetLaunchMode also writes RuntimeConfig.Instance.Mode, which OnPause reads later.
            LaunchMode launchMode = GetLaunchMode(e.ReceivedAppControl);
            ExitManager.GetInstance().SetLaunchMode(launchMode);

            isNeededToInitUI = true;
            switch (launchMode)
            {
                case LaunchMode.MapView:
                    Logger.Info($"Start to call MapCommunication..");
                    // Map and multiview launches only initialise the view model and leave
                    // isNeededToInitUI false, so no root layout or header is built for them.
                    appMainPage?.InitVM();
                    MapCommunication.GetInstance().HandleReadyNotify();
                    // The handler is added again on every map-view app control; it lets the map
                    // side request the exit.
                    MapCommunication.GetInstance().MapCommunicationDoneHadler += OnRequestExitFromMapComminication;

                    isNeededToInitUI = false;
                    break;
                case LaunchMode.HubOnboarding:
                    Logger.Info($"Start to show Hub Onboading Menu");
                    appMainPage?.ShowHubOnboarding();
                    break;
                case LaunchMode.Bixby:
                    Logger.Info($"Start to process Bixby");
                    // Reading the singleton is all this case does, so the assistant control object
                    // exists once the launch is handled.
                    var bixbyControl = BixbyControl.Instance;
                    break;
                case LaunchMode.HomeCCTV:
                    Logger.Info($"Show ViewAllCameras Page");
                    appMainPage?.ShowHomeCCTVCameras();
                    break;
                case LaunchMode.MultiView:
                    Logger.Info($"Start to support Multiview");
                    // Multiview forces landscape before the camera view is shown.
                    Window.Instance.SetPreferredOrientation(Window.WindowOrientation.Landscape);
                    appMainPage?.InitVM();
                    appMainPage?.ShowMultiviewCamera();
                    isNeededToInitUI = false;
                    break;
                case LaunchMode.FridgeInnerView:
                    Logger.Info($"Show FridgeInnerView");
                    string statusCardId;
                    // A fridge launch with a missing or empty "id" shows nothing and still builds
                    // the normal UI below.
                    if (e.ReceivedAppControl.ExtraData.TryGet("id", out statusCardId) && !statusCardId.IsNullOrEmpty())
                    {
                        appMainPage?.ShowRefrigeratorInside(statusCardId);
                    }
                    break;
                // Auto control needs no extra step and falls through to the shared layout build
                // below.
                case LaunchMode.AutoControl:
                    break;
                case LaunchMode.TermsAndCondition:
                    Logger.Info($"Show Disclamer");
                    CommonUtility.LaunchTermsAndCondition();
                    break;

                case LaunchMode.Normal:
                case LaunchMode.Abort:
                default:
                    isNeededToInitUI = false;
                    Logger.Error($"Abort case");
                    break;
            }

            // Normal and abort share the default case above, which only clears the UI flag; the
            // exit request is made here for them.
            if (launchMode == LaunchMode.Abort || launchMode == LaunchMode.Normal)
            {
                ExitManager.GetInstance().RequestExit(ExitRequester.HomeRequested);
            }

            if (isNeededToInitUI)
            {
                // A layout from an earlier launch is reused: the window is brought back and the
                // method returns before the final hardware clock trace.
                if (this.rootLayout != null)
                {
                    Logger.Info($"rootLayout is already exist !!");
                    Window.Instance.Show();
                    PerformanceChecker.End(perfTrace, "OnAppControlReceived End");
                    return; //scene was changed
                }

                // The card factory gets the UI thread's context before InitLayout, since the
                // layout creates cards through it; the cast gives null if the current context is
                // not a TizenSynchronizationContext.
                CardComponentFactory.InitInstance(SynchronizationContext.Current as TizenSynchronizationContext);
                rootLayout = appMainPage?.InitLayout();
                appMainPage?.InitSTHeader(rootLayout);
            }

            PerformanceChecker.End(perfTrace, "OnAppControlReceived End");
            PerformanceChecker.AddHwClockTrace("STAPP_PERF:OnAppControlReceived End");
        }

        protected override void OnPause()
        {
            Logger.Start();
            Logger.Info("SmartThings NUI App Version : " + Tizen.Applications.Application.Current.Version);

            // The map screen is cleared on every pause, whatever the mode.
            MapController.GetInstance()?.ClearScreenByAppPause();

            // A paused multiview launch ends the app, while a paused MapViewShow drops back to
            // MultiView; GetLaunchMode stores MapViewShow only when a multiview launch arrives
            // while the mode is already not Normal.
            if (RuntimeConfig.Instance.Mode == LaunchMode.MultiView)
            {
                ExitManager.GetInstance().RequestExit(ExitRequester.MapOnPause);
            }
            else if (RuntimeConfig.Instance.Mode == LaunchMode.MapViewShow)
            {
                RuntimeConfig.Instance.Mode = LaunchMode.MultiView;
            }
            // Do not delete this line
            base.OnPause();
        }

        protected override void OnResume()
        {
            PerformanceChecker.AddHwClockTrace("STAPP_PERF:OnResume Start");
            var perfTrace = PerformanceChecker.Start();

            Logger.Info("[STAPP_PERFORMANCE] OnResume() Start", LogColor.Magenta, LogColor.Underline, LogColor.Bold, 197);
            Logger.Info($"SmartThings NUI App Version : {Tizen.Applications.Application.Current.Version}");

            // Do not delete this line
            base.OnResume();
            LoginInfo loginInfo;
            // The login info comes from the SSO service's static GetLoginInfo and is only logged.
            GetLoginInfo(out loginInfo);
            Logger.Fatal($"Current login id : {loginInfo.LoginId} | uId : {loginInfo.Uid}");
            if (isNeededToInitUI)
            {
                // Binding needs the layout made in OnAppControlReceived; if an app control that
                // skips the UI came first, rootLayout is null and binding waits for a later
                // resume.
                if(!appMainPageBinded && rootLayout != null)
                {
                    Logger.Info($"Need to app main page bind.");
                    // Bind, the privacy agreement check, header component, tabs and header buttons
                    // run in this order, once per process.
                    appMainPage?.Bind();
                    appMainPage?.CheckPPAgreeStateAsync();
                    appMainPage?.InitSTHeaderComponent();
                    appMainPage?.InitTab();
                    appMainPage?.STHeader?.DrawButtons();
                    appMainPageBinded = true;
                }
                else
                {
                    Logger.Info($"Already binded.");
                }

                // Refresh runs on every resume that needs the UI, whether or not binding just
                // happened.
                appMainPage?.Refresh();

                // IsReadyToProcess is only set at the end of this method, so the first resume
                // after launch skips the map refresh and focus restore; later resumes perform
                // them.
                if (RuntimeConfig.Instance.IsReadyToProcess)
                {
                    Logger.Info($"RefreshMap by OnResume");
                    MapController.GetInstance()?.RefreshMapByAppResume();
                    // "2D" or "3D" as the last component means the map dashboard was shown; the
                    // sidebar is shrunk instead of moving focus.
                    if (AppConfig.Instance.Data.LastSelectedComponent == "2D" || AppConfig.Instance.Data.LastSelectedComponent == "3D") //Home Dashboard
                    {
                        appMainPage?.STTab.Sidebar.Shrink();
                        Logger.Info($"last selected component : {AppConfig.Instance.Data.LastSelectedComponent}");
                    }
                    else
                    {
                        // Otherwise focus goes to the view chosen by the custom focus algorithm; a
                        // null result leaves focus unchanged.
                        View nextFocus = STCustomFocusAlgorithm.Instance.GetNextFocusableView();
                        Logger.Info($"next focus : {nextFocus}");
                        if(nextFocus != null) FocusManager.Instance.SetCurrentFocusView(nextFocus);
                    }
                }
            }
            else
            {
                Logger.Info($"Keep Background");
            }

            RuntimeConfig.Instance.IsReadyToProcess = true;
            PerformanceChecker.End(perfTrace, "OnResume End");
            PerformanceChecker.AddHwClockTrace("STAPP_PERF:OnResume End");
        }

        protected override void OnTerminate()
        {
            Logger.Start();
            Logger.Info("SmartThings NUI App Version : " + Tizen.Applications.Application.Current.Version);

            // Stops the helper plugin app before this app ends, but only when it is installed and
            // running.
            if (CommonUtility.IsAppInstalled(CommonUtility.PluginAppId))
            {
                try
                {
                    using (var appContext = new ApplicationRunningContext(CommonUtility.PluginAppId))
                    {
                        var appState = appContext.State;
                        // States strictly between Undefined and Terminated are treated as running;
                        // the plugin is told to stop through a launch that carries a "terminate"
                        // command.
                        if (appState > ApplicationRunningContext.AppState.Undefined && appState < ApplicationRunningContext.AppState.Terminated)
                        {
                            Logger.Info($"State {appState} -> {CommonUtility.PluginAppId} is running terminating it");
                            CommonUtility.LaunchPluginApp(new Dictionary<string, string> { { "cmd_type", "terminate" } });
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error($"Message : {e.Message}");
                    Logger.Error($"StackTrace : {e.StackTrace}");
                }
            }

            // The page is disposed before the component registry and card pool are cleaned up.
            appMainPage?.Dispose();
            ComponentEntry.CleanUp();
            CardComponentFactory.Instance?.ClearPool();

            // Do not delete this line
            base.OnTerminate();
            Logger.End();
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            Logger.Start();
            Logger.Info("SmartThings NUI App Version : " + Tizen.Applications.Application.Current.Version);

            // Do not delete this line
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Start();
            Logger.Info("SmartThings NUI App Version : " + Tizen.Applications.Application.Current.Version);

            string currentSelectedLanguage = VconfTool.GetSelectedMenuLanguage();
            // A new menu language ends the app instead of redrawing text; the next launch starts
            // with the new language in OnCreate.
            if (!RuntimeConfig.Instance.CurrentSelectedLanguage.Equals(currentSelectedLanguage))
            {
                Logger.Info($"Language setting is modified. {RuntimeConfig.Instance.CurrentSelectedLanguage} --> {currentSelectedLanguage}");
                Logger.Info($"Exit app.");
                Tizen.Applications.Application.Current.Exit();
            }

            // Do not delete this line
            base.OnLocaleChanged(e);
        }

        void Init()
        {
            var perfTrace = PerformanceChecker.Start();

            // A second call logs an error and keeps the existing page, so only one AppMainPage
            // exists per process.
            if (appMainPage == null)
            {
                // The component registry and the page are built on the UI thread's synchronization
                // context before color chips are registered.
                ComponentEntry.Initialize();
                appMainPage = new AppMainPage(SynchronizationContext.Current as TizenSynchronizationContext);
                ColorChipManager.RegisterColorChip();
            }
            else
            {
                Logger.Error($"Duplicated MainView init tried.");
            }

            PerformanceChecker.End(perfTrace, "Init End");
        }

        /// <summary>
        /// Compares the device's factory and service reset counters with the copy saved in the
        /// cache folder and returns true only when they differ.
        /// </summary>
        bool IsTargetReset()
        {
            Logger.Start();
            string resetConfigSavePath = Tizen.Applications.Application.Current.DirectoryInfo.Cache + "/reset_config";

            // The two counters are joined as text with no separator; counts 3 and 1 give "31".
            string currentResetConfig = $"{VconfTool.GetFactoryResetCount()}{VconfTool.GetServiceResetCount()}";
            // On the first run there is no saved copy, so it is written and no reset is reported.
            if (!File.Exists(resetConfigSavePath))
            {
                Logger.Info($"reset_config doesn't exist. Create new config.");
                File.WriteAllText(resetConfigSavePath, currentResetConfig);
                return false;
            }

            string resetConfig = File.ReadAllText(resetConfigSavePath);
            if (resetConfig.Equals(currentResetConfig))
            {
                Logger.Info($"reset_config is same.");
                return false;
            }
            else
            {
                Logger.Info($"reset count in config : {resetConfig}");
                Logger.Info($"reset count in vconf : {currentResetConfig}");
                // The new value is saved before returning true, so the same reset triggers cleanup
                // only once.
                File.WriteAllText(resetConfigSavePath, currentResetConfig);
                return true;
            }
        }

        /// <summary>
        /// Deletes cached data files from the cache folder and icon info folders from the shared
        /// resource folder after a device reset.
        /// </summary>
        void ResetAllData()
        {
            Logger.Start();
            // Only top-level cache files with these extensions are deleted; List.Contains compares
            // strings exactly, so ".DB" would not match.
            List<string> extensions = new List<string>() { ".db", ".db-journal", ".fmap", ".json" };
            if (Directory.Exists(Tizen.Applications.Application.Current.DirectoryInfo.Cache))
            {
                new DirectoryInfo(Tizen.Applications.Application.Current.DirectoryInfo.Cache).GetFiles().ForEach((file) =>
                {
                    // Each file is deleted inside its own try, so one failure is logged and the
                    // remaining files are still processed.
                    try
                    {
                        if (extensions.Contains(file.Extension))
                        {
                            Logger.Warn($"File({file.FullName}) is removed.");
                            file.Delete();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Fatal($"ex.Message : {ex.Message}");
                        Logger.Fatal($"ex.StackTrace : {ex.StackTrace}");
                    }
                });
            }

            if (Directory.Exists(Tizen.Applications.Application.Current.DirectoryInfo.SharedData + "/res"))
            {
                new DirectoryInfo(Tizen.Applications.Application.Current.DirectoryInfo.SharedData + "/res").GetDirectories().ForEach((directory) =>
                {
                    try
                    {
                        // Only subfolders with these four names are removed, each with all its
                        // contents.
                        HashSet<string> removeTargets = new HashSet<string>()
                        {
                            "automation_icon_info", "device_icon_info", "scene_icon_info", "routine_icon_info"
                        };
                        if (removeTargets.Contains(directory.Name))
                        {
                            Logger.Warn($"Directory({directory.FullName}) is removed.");
                            directory.Delete(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Fatal($"ex.Message : {ex.Message}");
                        Logger.Fatal($"ex.StackTrace : {ex.StackTrace}");
                    }
                });
            }
        }

        /// <summary>
        /// Chooses a launch mode from the caller app ID first and then from the "mode" extra, which
        /// can override the caller result; the final mode is also stored in RuntimeConfig.
        /// </summary>
        private LaunchMode GetLaunchMode(ReceivedAppControl appControl)
        {
            string caller = appControl.CallerApplicationId;
            // Auto control is the default for unknown or empty callers.
            LaunchMode mode = LaunchMode.AutoControl;
            Logger.Info($"appControl.CallerApplicationId : [{caller}]");

            var extra = appControl.ExtraData;

            if (!caller.IsNullOrEmpty())
            {
                if (caller.Equals("com.quavilor.tv.home.sidebar"))
                {
                    mode = LaunchMode.AutoControl;
                }
                else if (caller.Equals(BixbyControl.GetCurrentDefaultAssistantAppID()))
                {
                    mode = LaunchMode.Bixby;
                }
                else if (caller.Equals("com.quavilor.tv.multiscreen"))
                {
                    mode = LaunchMode.MultiView;
                }
                else if (caller.Equals("org.tizen.alert-syspopup"))
                {
                    mode = LaunchMode.TermsAndCondition;
                }
            }
            else
            { //Can't set the Caller-ID for test..
                mode = LaunchMode.AutoControl;
                Logger.Info($"Caller ID is null, Launched by Developer.");

                try
                {
                    string launchType;
                    extra.TryGet("http://tizen.org/appcontrol/data/push/launch_type", out launchType);
                    if (!launchType.IsNullOrEmpty() && launchType.Equals("notification"))
                    {
                        Logger.Info($"Notification case. Abort");
                        return LaunchMode.Abort;
                    }
                }
                catch
                { }
            }

            try
            {
                string modeType;
                extra.TryGet("mode", out modeType);

                if (!modeType.IsNullOrEmpty())
                {
                    Logger.Info($"modeType : {modeType}");
                    // "mapView", "start_hub_onboarding" and "camera" override any caller, so a
                    // multiview caller sending "camera" becomes HomeCCTV.
                    if (modeType.Equals("mapView"))
                    {
                        mode = LaunchMode.MapView;
                    }
                    else if (modeType.Equals("start_hub_onboarding"))
                    {
                        mode = LaunchMode.HubOnboarding;
                    }
                    else if (modeType.Equals("camera"))
                    {
                        mode = LaunchMode.HomeCCTV;
                    }
                    else if (mode == LaunchMode.MultiView)
                    {
                        if (modeType.Equals("camera-full") || modeType.Equals("saved-camera"))
                        {
                            try
                            {
                                string camId;
                                extra.TryGet("id", out camId);
                                string camName;
                                extra.TryGet("name", out camName);
                                Logger.Info($"Play id[{camId}] name[{camName}]");
                                // The requested camera is saved to app config and to vconf before
                                // the page opens, so the multiview screen can read it from there.
                                AppConfig.Instance.Data.MultiviewData.CameraId = camId;
                                AppConfig.Instance.Data.MultiviewData.CameraName = camName;
                                AppConfig.Instance.Save();
                                VconfTool.SetLastUsedCamInfo(new LastUsedCamInfo(camId, camName).ToString());
                            }
                            catch (Exception ex)
                            {
                                Logger.Error($"ex.Message : {ex.Message}");
                                Logger.Error($"ex.StackTrace : {ex.StackTrace}");
                                Logger.Error($"Can't get extra data for MultiView launching.");
                                // If reading or saving the camera data throws, the launch becomes
                                // Abort, which OnAppControlReceived turns into an exit request.
                                mode = LaunchMode.Abort;
                            }
                        }
                    }
                    else if (modeType.Equals("fridge-noti") || modeType.Equals("fridge"))
                    {
                        try
                        {
                            string id;
                            extra.TryGet("id", out id);
                            Logger.Info($"Freezer id[{id}]");

                            if (!id.IsNullOrEmpty())
                            {
                                mode = LaunchMode.FridgeInnerView;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error($"ex.Message : {ex.Message}");
                            Logger.Error($"ex.StackTrace : {ex.StackTrace}");
                            Logger.Error($"Can't get extra data for BHP launching.");
                            mode = LaunchMode.Abort;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error($"ex.Message : {e.Message}");
                Logger.Error($"ex.StackTrace : {e.StackTrace}");
                // A failure while reading the "mode" extra keeps the mode chosen from the caller.
                Logger.Error($"Can't get extra data. Launch normal case.");
            }

            Logger.Info($"LaunchMode is {mode}");

            //if Multi view, livetv started, and LaunchMode.MultiView launching, change to LaunchMode.MapViewShow..
            if (RuntimeConfig.Instance.Mode != LaunchMode.Normal && mode == LaunchMode.MultiView)
            {
                RuntimeConfig.Instance.Mode = LaunchMode.MapViewShow;
            }
            else
            {
                RuntimeConfig.Instance.Mode = mode;
            }

            return mode;
        }

        private static void Main(string[] args)
        {
            PerformanceChecker.AddHwClockTrace("STAPP_PERF:Main Start");

            Logger.Info("[STAPP_PERFORMANCE] Main() Start", LogColor.Magenta, LogColor.Underline, LogColor.Bold, 570);

            // Without the feature flag the process returns before any application object exists.
            if (!CommonUtility.IsTvSmartThingsAppSupport())
            {
                Logger.Error($"TV SmartThingsApp Not Support!! App Termination.. (com.quavilor/featureconf/digitalbutler.support FMS key is false)");
                return;
            }

            // The rendering engine environment variables are set before the application is
            // constructed and run.
            EnvironmentVariable.SetEnvironmentVariable("DALI_TBM_SURFACE_QUEUE_SIZE", "2");
            EnvironmentVariable.SetEnvironmentVariable("DALI_VECTOR_ANIMATION_ENABLE_RELEASED_BUFFER_FREE", "1");
            var app = new SmartThingsAppMain();
            app.Run(args);
        }

        /// <summary>
        /// Logs a fatal unhandled exception line by line, then returns; it does not stop
        /// termination.
        /// </summary>
        static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Start();
            try
            {
                // Both global handlers are detached first, so only the first fault is reported
                // here.
                AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
                TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
            }
            catch
            { 
            }

            // ExceptionObject may not be an Exception, in which case only the terminating flag and
            // an empty message are logged.
            Exception ex = e.ExceptionObject as Exception;
            Logger.Fatal($"IsTerminating : {e.IsTerminating}");
            Logger.Fatal($"Message : {ex?.Message}");
            if (ex != null)
            {
                // Each stack frame is logged as its own entry by splitting on the platform
                // newline.
                ex.StackTrace.Split(Environment.NewLine, StringSplitOptions.None).ForEach((stack) =>
                {
                    Logger.Fatal($"{stack}");
                });
            }
            Logger.Fatal($"Bye Bye ... T_T");
        }

        /// <summary>
        /// Logs first-chance exceptions as warnings after detaching both global handlers, just as
        /// the other handlers do.
        /// </summary>
        static void OnFirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            Logger.Start();
            try
            {
                AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
                TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
            }
            catch
            {
            }

            Logger.Warn($"Message : {e.Exception.Message}");
            Logger.Warn($"StackTrace : {e.Exception.StackTrace}");
        }

        /// <summary>
        /// Logs an unobserved task fault and every inner exception it wraps after detaching both
        /// global handlers, so later unobserved faults go unlogged.
        /// </summary>
        static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Logger.Start();
            try
            {
                AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
                TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
            }
            catch
            {
            }

            AggregateException ex = e.Exception;
            Logger.Error($"Observed : {e.Observed}");
            Logger.Error($"Message : {ex.Message}");
            Logger.Error($"Stack : {ex.StackTrace}");
            Logger.Error($"Inner exception count : {ex.InnerExceptions.Count}");
            foreach (Exception innerException in ex.InnerExceptions)
            {
                Logger.Error($"[Inner] Message : {innerException.Message}");
                Logger.Error($"[Inner] StackTrace : {innerException.StackTrace}");
            }
        }
    }
}
