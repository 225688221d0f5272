/*
 * Runs the app's lifecycle. Main checks three feature flags, waits for the window manager's ready
 * file, then runs the app. OnCreate brings up the control singletons and builds MainControl, which
 * DataEventControl and StateControl share. Every launch request goes through OnAppControlReceived:
 * it filters special modes, callers and RPC launches, asks the data layer to initialize once, and
 * passes the request to LaunchControl. While data is not yet initialized, the latest request waits
 * in lastAppControlReceivedArgs, and InitCommandCallBack replays it when the init command reports
 * back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.Application.Utility;
namespace Com.Quavilor.TV.ArtApp.UI
{
    class ArtApp : FluxApplication
    {
        /// <summary>
        /// True until the first launch request is handled. Only that first request may rewrite an
        /// "init" launch into "artboot".
        /// </summary>
        bool isFirstLaunched = true;
        private MainControl mainControl;
        private DataEventControl dataEventControl;
        private StateControl stateControl;
        /// <summary>
        /// Set once a data-initialize command has been queued, or skipped for clone mode, so later
        /// launches do not queue another.
        /// </summary>
        private bool dataInitRequested;
        private Tizen.NUI.Timer hideTimer;
        /// <summary>
        /// The launch request held while DataManager is not initialized. InitCommandCallBack
        /// replays it and then clears it.
        /// </summary>
        private AppControlReceivedEventArgs lastAppControlReceivedArgs;

        /// <summary>
        /// Private, so only Main creates the app. Logging is set up here, before any lifecycle
        /// callback tries to log.
        /// </summary>
        private ArtApp(NUIApplication.WindowMode windowMode = NUIApplication.WindowMode.Default) : base(windowMode)
        {
            ArtLog.C("Constructor");
            ArtLog.Initialize();
        }

        /// <summary>
        /// Shuts down the parallel thread pool and debug output that ArtLog set up.
        /// </summary>
        ~ArtApp()
        {
            ArtLog.Finish();
        }

        /// <summary>
        /// Completion callback that QuickRequestCommand gets with DataInitializeCommand. It
        /// re-enters OnAppControlReceived with the held request. By then dataInitRequested is true,
        /// so no new init command is queued, and the request goes on to launch if DataManager
        /// reports it is initialized.
        /// </summary>
        public void InitCommandCallBack(object state)
        {
            ArtLog.C("InitCommandCallBack ThreadId: " + Thread.CurrentThread.ManagedThreadId);
            if (this.lastAppControlReceivedArgs != null)
            {
                this.OnAppControlReceived(this.lastAppControlReceivedArgs);
                this.lastAppControlReceivedArgs = null;
            }
        }

        /// <summary>
        /// Component and preset handling are set up before base.OnCreate. The control singletons
        /// are then created in this order on the main thread.
        /// </summary>
        protected override void OnCreate()
        {
            ArtLog.C("OnCreate");
            ComponentEntry.Initialize();
            AppPresetControl.Initialize();

            base.OnCreate();

            ArtLog.E("ThreadId: " + Thread.CurrentThread.ManagedThreadId);

            // Async call
            FSParallelThread.Task(job: delegate (object o)
            {
                // Reading these Instance properties creates the singletons on a parallel worker,
                // off the main thread. The full-screen info read here is discarded, and the job
                // returns null because nothing reads its result.
                var securityControl = SecurityControl.Instance;
                var uniPictureControl = UniPictureControl.Instance;
                DataAPI.GetFullScreenInfo(out SaveFullScreen fullScreenInfo);

                // Pre-load lifestyle devices also get the video content sub-control created ahead
                // of time.
                if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.TYPE_PRE_LOAD)
                {
                    ContentData.GetSubControl(ContentDefine.ContentType.VIDEO);
                }

                return null;
            });

            // Reading Instance creates each singleton. The unused locals exist only for that side
            // effect, and their order follows the sequence written here.
            MainThreadUtil.Initialize();
            CommandTask.Initialize();
            var dataManager = DataManager.Instance;
            WindowControl.Instance.Initialize();
            var bgControl = BGControl.Instance;
            var contentControl = ContentControl.Instance;
            ViewControl.Instance.Initialize();
            var burnInPreventionControl = BurnInPreventionControl.Instance;
            var accessibilityControl = AccessibilityControl.Instance;
            FSLazyThread.Initialize();
            var boostControl = BoostControl.Instance;
            var slideShowControl = SlideShowControl.Instance;
            AmbientContentBGMusicControl.Instance.Initialize();

            // DataEventControl and StateControl receive the same MainControl, so both act on one
            // shared UI controller.
            this.mainControl = new MainControl();
            this.dataEventControl = new DataEventControl(this.mainControl);
            this.stateControl = new StateControl(this.mainControl);

            FocusManager.Instance.FocusChanged += OnFocusChanged;

            // Sets the text resource culture from the stored menu language, so strings match
            // before any locale change event arrives. A failed read or an empty value leaves the
            // default culture.
            if (VconfKeyUtil.GetVconfString("db/menu_widget/language", out string menuLanguage))
            {
                if (!string.IsNullOrEmpty(menuLanguage))
                {
                    ArtAppTextResources.Resources.Culture =  Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);
                }
            }

            // Both function OSD keys share one handler, and OnTerminate must unregister the same
            // pair of keys.
            Vconf.NotifyKeyChanged("memory/function-osd/virtual_remote_show", FunctionOsdShowCallback, IntPtr.Zero);
            Vconf.NotifyKeyChanged("memory/function-osd/number_pad_show", FunctionOsdShowCallback, IntPtr.Zero);

            // Publishes the app version through Config.ART_APP_VERSION for other code to read.
            string appVersion = Version;
            ArtLog.E("version = " + appVersion);
            Config.ART_APP_VERSION = appVersion;
            ArtLog.C("OnCreate-");
        }

        /// <summary>
        /// Vconf callback for both function OSD keys. When a key reads 1 while the window is
        /// resumed, it sends a "hide" request to the function OSD app, unless the checkout app is
        /// in the foreground. Exceptions are logged here and not rethrown.
        /// </summary>
        private void FunctionOsdShowCallback(IntPtr node, IntPtr userData)
        {
            try
            {
                // Copies the native key node into a managed struct so its int value can be read.
                VconfKeyNode tempNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                int value = Vconf.KeynodeGetInt(ref tempNode);
                ArtLog.I($"[ArtVconfCallback] value: {value}, IsResumed({WindowControl.Instance.IsResumed})");
                if ((value == 1) && WindowControl.Instance.IsResumed)
                {
                    if(UIUtil.IsForegroundState("com.quavilor.tv.CSBilling"))
                    {
                        ArtLog.E($"Checkout app foreground state");
                        return;
                    }
                    ArtLog.E($"FunctionOsd hide! value({value}), IsResumed({WindowControl.Instance.IsResumed})");
                    var subArgs = new AppControl() { ApplicationId = "org.tizen.function-osd" };
                    subArgs.ExtraData.Add("cmd", "hide");
                    AppControl.SendLaunchRequest(subArgs);
                }
            }
            catch (Exception er)
            {
                ArtLog.E(er.ToString());
            }
        }

        /// <summary>
        /// Runs its steps in this order: first-launch mode rewrite, long-press handling, dropping a
        /// duplicate raise from the home art caller, assistant setup, skipping RPC launches,
        /// pre-init launch handling, one-time data init, then the final launch. An early return at
        /// any step means StartArt is never called for that request.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            ArtLog.C("OnAppControlReceived Start");
            ArtLog.E("OnAppControlReceived Start");

            base.OnAppControlReceived(e);
            // Stays empty when the request has no "mode" extra, so none of the mode comparisons
            // below match.
            var launchMode = string.Empty;
            e?.ReceivedAppControl?.ExtraData?.TryGet("mode", out launchMode);
            if (isFirstLaunched)
            {
                isFirstLaunched = false;
                ArtLog.E("launchMode : " + launchMode);
                if (launchMode == "init")
                {
                    DeleteArtBootFile();
                    /*
                    * if mode is init, fullpower mode.
                    * change mode to artboot.
                    * because artapp init twice.
                    * 1. launch by platform.(fullpower mode)
                    * 2. launch by displaymanger. (fullpower mode)
                    * Art session will start when launched by displaymanger.
                    */
                    if (DataAPI.IsDevicedFullPowerMode())
                    {
                        // Changes the extra on the request object itself, so LaunchControl later
                        // reads "artboot" from this same request.
                        e.ReceivedAppControl.ExtraData.Remove("mode");
                        e.ReceivedAppControl.ExtraData.Add("mode", "artboot");
                        ArtLog.E("It's Deviced FullPower mode !!! Replace the value of launch parameter(mode) with (artboot)");
                    }
                }
            }
            // A long-press launch only records a flag file on pre-load devices. It never reaches
            // the launch or data-init steps.
            if (launchMode == "process_long_press")
            {
                if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.TYPE_PRE_LOAD)
                {
                    ArtLog.E(" not support power off guide ");
                    if (!File.Exists(Config.Path.PowerOffGuideFlag))
                    {
                        ArtLog.E(" Create PowerOffGuideFlag file ");
                        // Creates an empty file; the file's existence is the flag.
                        using (FileStream file = File.Create(Config.Path.PowerOffGuideFlag))
                        {
                            file.Close();
                        }
                    }
                }
                return;
            }

            //Caller is Art
            string caller = e?.ReceivedAppControl?.CallerApplicationId ?? string.Empty;
            ArtLog.E("caller : " + caller);
            KPILogUtil.SetCallerAppID(caller);
            // A launch from the home art caller is dropped while a window raise is already
            // pending.
            if(WindowControl.Instance.GetWindowState() == WindowStateTypes.Raise && caller == "com.quavilor.tv.home.art")
            {
                ArtLog.E("caller : " + caller + " and WindowRaise is already Requested !!!!!!!!!!!!!!!!!!!!!!!!!!!!. it can't handle Artapp Launch by CSFS ");
                return;
            }
            //Caller is Bixby
            var primaryAssistant = BixbyControl.GetCurrentDefaultAssistantAppID();
            // Reading Instance sets up the assistant control only when the caller is the default
            // assistant app.
            if (caller == primaryAssistant)
            {
                //Bixby Initialize
                var temp = BixbyControl.Instance;
            }

            //Launch by RPC
            bool retRPC = false;
            if ( e?.ReceivedAppControl?.ExtraData != null)
            {
                // Only the presence of the RPC port key matters; its value is discarded.
                retRPC = e.ReceivedAppControl.ExtraData.TryGet("__K_RPC_PORT", out string dummyString);
                ArtLog.E(" retRPC : " + retRPC);
                if (retRPC == true)
                {
                    ArtLog.E(" artapp LAUNCH BY RPC. IGNORE ");
                    return;
                }
            }

            // Logs each extra key together with its value.
            foreach(var key in e?.ReceivedAppControl?.ExtraData?.GetKeys())
            {
                ArtLog.C($"{key} : {e?.ReceivedAppControl?.ExtraData?.Get(key)}");
            }
            /* handle launch. */
            var isDone = LaunchControl.Instance.StartArtBeforInit(e?.ReceivedAppControl, this.mainControl);


            // Data initialization is queued at most once per process. Clone mode skips it but
            // still counts as requested. In "init" mode the synchronous InitializeData call is
            // skipped, and only the queued command runs.
            if (dataInitRequested == false)
            {
                ArtLog.E("request data init");
                if (launchMode == "clone")
                {
                    ArtLog.E("clone");
                }
                else
                {
                    if (launchMode != "init")
                    {
                        if(!DataAPI.InitializeData())
                        {
                            ArtLog.E("DataAPI.InitializeData return false!");
                            // When a migration status preference is set, a DataInitializeCommand
                            // is queued for migration. Without that preference the request ends
                            // here.
                            if (PreferenceUtil.GetPreference(MigrationStatusDefine.key, out string migrationStatus) && !string.IsNullOrEmpty(migrationStatus))
                            {
                                ArtLog.E("DB Migration is needed");
                                if (!DataManager.Instance.QuickRequestCommand(new DataInitializeCommand(), InitCommandCallBack))
                                {
                                    ArtLog.E("RequestCommand  DataInitializeCommand fail!");
                                    ArtLog.Exception(new Exception("RequestCommand  DataInitializeCommand fail!"));
                                    return;
                                }
                            }
                            else // DB Migration fail
                            {
                                ArtLog.Exception(new Exception("DataAPI.InitializeData return false!"));
                                return;
                            }
                        }
                    }

                    // Pre-load devices size the picture display area to the full window before
                    // data init.
                    if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.TYPE_PRE_LOAD)
                    {
                        UniPictureControl.Instance.SetDisplayRect(Tizen.NUI.Window.Instance.WindowSize.Width, Tizen.NUI.Window.Instance.WindowSize.Height);
                    }

                    // Retries once. If both requests fail, the request ends and dataInitRequested
                    // stays false, so the next launch tries again.
                    if (!DataManager.Instance.QuickRequestCommand(new DataInitializeCommand(), InitCommandCallBack))
                    {
                        ArtLog.E("Try again! RequestCommand DataInitializeCommand");
                        if (!DataManager.Instance.QuickRequestCommand(new DataInitializeCommand(), InitCommandCallBack))
                        {
                            ArtLog.E("RequestCommand  DataInitializeCommand fail!");
                            ArtLog.Exception( new Exception("RequestCommand DataInitializeCommand fail!"));
                            //come here, DB management process is dead by something
                            return;
                        }
                    }
                }
                this.dataInitRequested = true;
            }
            else
            {
                ArtLog.E("data init has already been requested before. skip!!");
            }
            // Until DataManager is initialized, the request is parked for InitCommandCallBack to
            // replay. A newer request overwrites an older parked one.
            if (DataManager.Instance.IsInitialized == false)
            {
                ArtLog.E("Need to wait data initialize!!");
                this.lastAppControlReceivedArgs = e;
                return;
            }

            // StartArtBeforInit ran before the data check, but its done result only ends
            // processing once data is ready.
            if (isDone)
            {
                ArtLog.E("Done in StartArtBeforeInit!");
                return;
            }
            /* if launched by csfs backgrounf launch,
             * start return.
             */
            if (IsBackgroundLaunch(e?.ReceivedAppControl))
            {
                ArtLog.E("Background launch! return!");
                return;
            }
            /* Controls the visibility of the windows. */
            ArtLog.E("Call StartArt!!");
            // Reached only by requests that StartArtBeforInit did not finish and that are not
            // background launches.
            LaunchControl.Instance.StartArt(e?.ReceivedAppControl, this.mainControl);
            ArtLog.E("OnAppControlReceived End");
        }

        /// <summary>
        /// Returns true only when the "__NO_RAISE_WINDOW" extra is exactly "enable". A missing
        /// extra leaves value empty and returns false.
        /// </summary>
        private bool IsBackgroundLaunch(ReceivedAppControl arg)
        {
            var value = string.Empty;
            arg.ExtraData?.TryGet("__NO_RAISE_WINDOW", out value);
            ArtLog.I("__NO_RAISE_WINDOW : " + value);
            if (value == "enable")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tells the menu app about the change, then sets the text resource culture to match the
        /// new system locale.
        /// </summary>
        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            ArtLog.E("OnLocaleChanged!! " + e.Locale);
            //Notify Menu language to Menu APP
            MenuLanguageUtil.GetInstance().UpdateMenuLanguage();

            ArtAppTextResources.Resources.Culture = Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToCultureInfo(e.Locale);
        }

        protected override void OnPause()
        {
            ArtLog.C("OnPause");
            // Pause and resume only update StateControl's app state, and they do so before the
            // base handler runs.
            this.stateControl.CurrentAppState = AppStateTypes.Hide;
            base.OnPause();
        }

        protected override void OnResume()
        {
            ArtLog.C("OnResume");
            this.stateControl.CurrentAppState = AppStateTypes.Show;
            base.OnResume();
        }

        protected override void OnTerminate()
        {
            // Unregisters the vconf callbacks before the controls are deinitialized, then marks
            // the picture setting invisible.
            ArtLog.E("OnTerminate");
            Vconf.IgnoreKeyChanged("memory/function-osd/virtual_remote_show", FunctionOsdShowCallback);
            Vconf.IgnoreKeyChanged("memory/function-osd/number_pad_show", FunctionOsdShowCallback); 

            ViewControl.Instance.DeInitialize();
            ComponentEntry.CleanUp();
            DisplayRotatorControl.Instance.DeInitialize();
            WindowControl.Instance.DeInitialize();
            DataAPI.SetArtPictureSettting(AppUIStatus.INVISIBLE, true);
            base.OnTerminate();
        }

        private void OnFocusChanged(object sender, FocusManager.FocusChangedEventArgs args)
        {
            ArtLog.E($"current view = ({args?.CurrentView?.Name}, {args?.CurrentView?.ID} ), next view =({args?.NextView?.Name}, ID:{args?.NextView?.ID})");
        }

        private void OnContentHideDone()
        {
            // Detaches itself from ContentHideDone, so it runs once per subscription, then hides
            // the background.
            ArtLog.E("OnContentHideDone.");
            ContentControl.Instance.ContentHideDone -= this.OnContentHideDone;
            BGControl.Instance.Hide();
        }

        private static void DeleteArtBootFile()
        {
            try
            {
                // Removing the boot file is queued on the lazy worker thread. The catch covers
                // only registering the job, not errors inside the job.
                FSLazyThread.RegisterJob(new DelegateJob(o =>
                {
                    if (File.Exists(Config.Path.ArtBootFilePath))
                    {
                        ArtLog.E(" Remove art boot file ");
                        File.Delete(Config.Path.ArtBootFilePath);
                    }
                    ArtLog.E($"ArtBoot Exists({File.Exists(Config.Path.ArtBootFilePath)})");
                }), null);
            }
            catch (Exception e)
            {
                ArtLog.Exception(e);
            }
        }

        /// <summary>
        /// This function waits until wm_ready signal is detected by busy waiting
        /// wm_ready signal indicates graphics engine was loaded and window is ready for attaching EVAS.
        /// </summary>
        static void WaitForWmReady()
        {
            // Polls every 100 ms with no timeout, so startup blocks until the file appears.
            while (true)
            {
                if (File.Exists("/run/.wm_ready"))
                {
                    // Stop waiting
                    break;
                }

                // Waits for 0.1 seconds
                Thread.Sleep(100);

                FSLogger.Debug($"Waiting for wm_ready...");
            }
        }

        private static void Main(string[] args)
        {
            // The app exits without running unless the device reports frame TV, ambient screen or
            // ambient log support.
            bool isFrameTV = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv", false);
            bool isAmbient = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_support", false);
            bool isAmbient_TLogger = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient.tlog_support", false);
            if(!isFrameTV && !isAmbient && !isAmbient_TLogger)
            {
                return;
            }

            // The event manager and logger are set up before the wait, so the wait loop can log.
            FSEventManager.Initialize();
            FSLogger.Initialize("org.tizen.art-app", "art-app", "/run/user/5001/artapplog.txt");
            ArtLog.C("wm_ready start");
            WaitForWmReady();
            new ArtApp().Run(args);
        }
    }
}
