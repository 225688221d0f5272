/*
 * Hosts the multiview application's lifecycle on top of FluxApplication and holds the state the
 * other NUIApp parts share. OnCreate applies window and culture settings and runs
 * PreInitializePhase1. OnAppControlReceived then starts sessions, and OnTerminate or OnRequestExit
 * ends them through InternalFinalize. isFinalizeDone tells whether a session is active,
 * checkAppPauseState records pause for the teardown path, and each registered BPIMain receives the
 * lifecycle calls. Hide collects WaitRelease objects from CoBAHandler apps and calls HideLater
 * once OnRelease has seen all of them released.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
using MSView.Controls.AppInfo;
using MSView.Controls.Common;
using MSView.Controls.Effector;
using MSView.Controls.Layout;
using MSView.Controls.SourceInfo;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Controls.VirtualScreen;
using MSView.Models.Multiview;
using MSView.Views.MVLayout;
using Vconf = Tizen.TV.System.Vconf;
using PowerState = Tizen.TV.Service.CoBA.Common.FSPowerManager.State;
using NUIWindow = Tizen.NUI.Window;

namespace MSView.Common
{
    partial class NUIApp : FluxApplication, ReleaseListener, IServiceReady, FSPowerManager.IListener
    {
        /// <summary>
        /// Milliseconds, so the Phase2 wait lasts at most 60 seconds.
        /// </summary>
        private const int PREINITIALIZE_ASYNC_TIMEOUT = 60000;

        /// <summary>
        /// Starts true and is set true by Hide; OnPause calls Hide only while it is false.
        /// </summary>
        public bool Hidden { get; private set; } = true;

        /// <summary>
        /// Lifecycle callbacks are passed to each app in registration order through List.ForEach.
        /// </summary>
        private List<BPIMain> apps = null;
        private Controls.VirtualScreen.VirtualScreenFactory vsFactory = null;
        private Controls.Bixby.BixbyControl bixbyControl = null;
        private Controls.Mouse.MouseControl mouseControl = null;
        private Controls.System.PowerManager powerManager = null;
        private Controls.Common.LastCompositionDataControl lastCompositionDataControl = null;
        private Views.DebugMessageView debugMessageView = null;
        private Controls.ExternalRequest.ExternalRequestControlFactory externalRequestControlFactory = null;
        private Controls.System.AppBootingHandler appBottingHandler = null;
        /// <summary>
        /// Runs PreInitializePhase2; CheckIfPreInitializePhase2Performed waits on it.
        /// </summary>
        private Task asyncTask;

        private Timer timerForRender = null;
        /// <summary>
        /// Pending WaitRelease objects. OnRelease removes each one and calls ShowLater or HideLater
        /// when its list becomes empty.
        /// </summary>
        private List<WaitRelease> listWrShow = new List<WaitRelease>();
        private List<WaitRelease> listWrHide = new List<WaitRelease>();
        /// <summary>
        /// True from OnPause until the next OnResume that passes its CAST_OFF check; the stop
        /// phases read it.
        /// </summary>
        private bool checkAppPauseState = false;
        /// <summary>
        /// Cleared after the first resume outside Control mode.
        /// </summary>
        private bool firstResume = true;
        private bool isLaunchingMultiview = false;
        /// <summary>
        /// True while no session is active, including at start-up; Initialize clears it and
        /// InternalFinalize sets it.
        /// </summary>
        private bool isFinalizeDone = true;
        private bool isProcessingFinalize = false;
        private bool isPreInitializePhase2Done = false;

        private Timer timerForRenderWindow = null;

        /// <summary>
        /// Transparent window mode; SetWindowProperties also sets a transparent background.
        /// </summary>
        public NUIApp() : base(NUIApplication.WindowMode.Transparent)
        {
            using (new CheckTime("MSprofileMajor NUIApp Init"))
            {
                apps = new List<BPIMain>();
            }
        }

        #region START & END

        public void Show()
        {
            FSLogger.Error("MSprofileMajor0 Show");
        }

        public void Hide()
        {
            Hidden = true;

            using (new CheckDeadlock("NUIApp.Hide, call OnHide for apps"))
            {
                apps.ForEach(s => s.OnHide());
            }

            listWrHide.Clear();

            // Only CoBAHandler apps can delay hiding. Each distinct non-null WaitRelease gets this
            // object as its listener and is tracked until released.
            foreach (var app in apps)
            {
                if (app is CoBAHandler cobaHandler)
                {
                    WaitRelease wr = cobaHandler.OnHideDelay();

                    if (wr != null && !listWrHide.Contains(wr))
                    {
                        wr.SetListener(this, wr);
                        listWrHide.Add(wr);
                        FSLogger.Error($"listWrHide.Add(wr)={wr}, listWrHide.Count={listWrHide.Count}");
                    }
                }
            }

            FSLogger.Error($"Hide listWrHide.Count={listWrHide.Count}");

            // With nothing pending, HideLater runs at once; otherwise OnRelease calls it after the
            // last release.
            if (listWrHide.Count == 0)
            {
                HideLater();
            }
        }

        internal void ShowLater()
        {
            FSLogger.Error("ShowLater");
        }

        internal void HideLater()
        {
            FSLogger.Error("HideLater");
        }

        public void Resume()
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "MSprofileMajor0 Resume");
            Singleton<UIControl>.GetInstance().Resume();
        }

        public void StartShow()
        {
            FSLogger.Error("NUIApp.StartShow START");
            apps.ForEach(s => s.OnResume());

            Show();
            FSLogger.Error("NUIApp.StartShow END");
        }

        public void StartHide()
        {
            FSLogger.Error("NUIApp.StartHide");
        }

        public void RegisterApp(BPIMain app)
        {
            FSLogger.CheckTime("NUIApp RegisterApp");
            apps.Add(app);
        }

        public static bool FileExist(string str)
        {
            return File.Exists(str);
        }
        #endregion

        #region Application Life Cycle
        /// <summary>
        /// Warms the app information for the CSFS app, the TV viewers and three other app IDs, plus
        /// the tv-viewer source info, on the thread pool. Exceptions are only logged.
        /// </summary>
        private static void PreloadAsync()
        {
            Task.Run(
            () =>
            {
                using (new CheckTime("Preload ApplicationManager"))
                {
                    try
                    {
                        Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(CommonConfig.CSFSAppID);
                        foreach (var id in MVConfig.TvViewerList)
                        {
                            Singleton<AppInformationDataManager>.GetInstance().GetAppInformation(id);
                        }

                        Singleton<AppInformationDataManager>.GetInstance().GetAppInformation("com.quavilor.tv.airplay-app-2");
                        Singleton<AppInformationDataManager>.GetInstance().GetAppInformation("org.tizen.ScreenMirroring-app-tv");
                        Singleton<AppInformationDataManager>.GetInstance().GetAppInformation("com.quavilor.tv.multiscreen");

                        ExtSourceInfoHandler handler = new ExtSourceInfoHandler("org.tizen.tv-viewer");
                        handler.GetCurrentSourceInfo(out _);
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error("Exception: " + ex.Message);
                    }
                }

                using (new CheckTime("Preload DateTime.Now"))
                {
                    FSLogger.Debug($"DateTime.Now({DateTime.Now})");
                }
            });
        }

        protected override void OnPreCreate()
        {
            // Config loading is handed to a parallel thread before the base pre-create step runs.
            FSParallelThread.Task(o =>
            {
                CommonConfig.GetAllConfigsOnce();
                ResolutionConfig.GetAllConfigsOnce();
                return null;
            }, null, false, 5000);

            base.OnPreCreate();
        }

        protected override void OnCreate()
        {
            FSLogger.CheckTime("OnCreate");

            ComponentEntry.Initialize();
            UIConfig.SupportPointingMode = UIConfig.PointingMode.True; //need for popup which has UIComponent.

            base.OnCreate();

            // Window settings and culture are applied before PreInitializePhase1.
            // PreInitializePhase1 must precede the appBottingHandler and powerManager calls below,
            // which use objects it creates.
            SetWindowProperties();

            SetCultureInfo();

            PreInitializePhase1();

            PreloadAsync();

            apps.ForEach(s => s.OnCreate());
            TVWindow.IgnoreKeyEvent(NUIWindow.Instance);
            // If the service is not ready yet, OnServiceReady makes the same call once it is.
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("change_source_menu_visibility"))
            {
                ChangeSourceMenuVisibility();
            }
            else
            {
                var obj = Singleton<ServiceManager>.GetInstance().RegisterServiceReady("change_source_menu_visibility", this);
            }

            // Calls the handler directly, because the DeleteMultiviewBootFile wrapper returns
            // early exactly when app booting is unsupported.
            if(!(CommonConfig.IsAppBootingSupport))
            {
                appBottingHandler.DeleteMultiviewBootFile();
            }

            FSLogger.CheckTime("OnCreate END");

            powerManager.PreInitialize();
            MenuItemHandler.CheckAbnormalMenuItems();
        }

        protected override void OnResume()
        {
            using (new CheckTime("MSprofileMajor0 NUIApp.OnResume"))
            {
                base.OnResume();

                // During a CAST_OFF state change the effector is shown, and everything below,
                // including clearing checkAppPauseState, is skipped.
                if (Singleton<StateMachineControl>.GetInstance().IsChangingStatus() &&
                        Singleton<StateMachineControl>.GetInstance().GetRequestInfo().Reason == Tizen.TV.ScreenOnScreen.StateMachine.RequestReason.CAST_OFF)
                {
                    FSLogger.Error("Multiview is terminating now. Show WIND.");
                    EffectorManager.Show(false, true, "OnResume");
                    return;
                }

                checkAppPauseState = false;
                EffectorManager.Hide(false, "OnResume");

                // In Control mode the main window refuses focus and XF86Exit is grabbed
                // exclusively on the container window. If that window is null, Resume is skipped
                // as well.
                if (Singleton<ModeControl>.GetInstance().GetCurrentMode() == MVMode.Control)
                {
                    FSLogger.Error("ContainerControl Grab KEY_EXIT");
                    NUIWindow.Instance.SetAcceptFocus(false);
                    NUIWindow window = Singleton<ContainerControl>.GetInstance().Window;
                    if (window == null)
                    {
                        return;
                    }
                    TVWindow.GrabKey(window, "XF86Exit", TVKeyGrabModes.Exclusive);
                }
                else
                {
                    FSLogger.Error($"current:{Singleton<ModeControl>.GetInstance().GetCurrentMode()} ContainerControl do not Grab KEY_EXIT");
                    NUIWindow.Instance.SetAcceptFocus(true);
                    // On the first resume of an Eden or AppBooting launch, SkipReceiveKeyEvent is
                    // set on the virtual screen context before key events are received.
                    if (firstResume && (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType == LaunchInfo.LaunchTypeEnum.Eden
                        || Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType == LaunchInfo.LaunchTypeEnum.AppBooting))
                    {
                        FSLogger.Error("MSprofileMajor0 Skip ReceiveKeyEvent");
                        Singleton<VirtualScreenContext>.GetInstance().SkipReceiveKeyEvent = true;
                    }

                    FSLogger.Error("MSprofileMajor0 ReceiveKeyEvent Start");
                    TVWindow.ReceiveKeyEvent(NUIWindow.Instance);
                    FSLogger.Error("MSprofileMajor0 ReceiveKeyEvent End");
                    firstResume = false;
                }

                Resume();
            }
        }

        protected override void OnPause()
        {
            Booster booster = new Booster();
            booster.Start("OnPause");
            FSLogger.Error("NUIApp.OnPause START");
            // Set first, so a finalize triggered after this pause takes the paused path in the
            // stop phases.
            checkAppPauseState = true;
            EffectorManager.Hide(NeedToDelayForTerminate(), "OnPause");
            using (new CheckDeadlock("NUIApp.OnPause"))
            {
                if (!Hidden)
                {
                    Hide();
                }
                using (new CheckDeadlock("NUIApp.OnPause: ClearFocus"))
                {
                    FocusManager.Instance.ClearFocus();
                }
                apps.ForEach(s => s.OnPause());

                base.OnPause();
            }

            // UIControl is paused only while a session is active.
            if (!isFinalizeDone)
            {
                Singleton<UIControl>.GetInstance().Pause();
            }

            // Mirrors OnResume by releasing the exclusive XF86Exit grab in Control mode. A null
            // container window returns early and skips the main-window ungrab and the Booster
            // stop.
            if (Singleton<ModeControl>.GetInstance().GetCurrentMode() == MVMode.Control)
            {
                FSLogger.Error("ContainerControl UnGrabKey KEY_EXIT");
                NUIWindow window = Singleton<ContainerControl>.GetInstance().Window;
                if (window == null)
                {
                    return;
                }
                TVWindow.UnGrabKey(window, "XF86Exit", TVKeyGrabModes.Exclusive);
            }
            else
            {
                FSLogger.Error($"current:{Singleton<ModeControl>.GetInstance().GetCurrentMode()} ContainerControl do not UnGrab KEY_EXIT");
            }

            Singleton<KeyMonitor>.GetInstance().UnGrabExitKeyForMainWindow();

            FSLogger.Error("NUIApp.OnPause END");

            booster.Stop("OnPause");
        }

        /// <summary>
        /// If the session has already ended, only the layout UI factory is notified. Otherwise the
        /// session is finalized, the exit handler detached, and the apps and base class terminate.
        /// </summary>
        protected override void OnTerminate()
        {
            using (new CheckDeadlock("OnTerminate"))
            {
                FSLogger.Error("NUIApp.OnTerminate START");

                EffectorManager.Hide(false, "OnTerminate");

                if (AlreadyFinalize())
                {
                    Singleton<MVLayoutUIFactory>.GetInstance().OnAppTerminate();
                    return;
                }

                InternalFinalize();

                Singleton<Exiter>.GetInstance().OnRequestExit -= OnRequestExit;
                Singleton<MVLayoutUIFactory>.GetInstance().OnAppTerminate();

                using (new CheckDeadlock("NUIApp.OnTerminate"))
                {
                    apps.ForEach(s => s.OnTerminate());

                    base.OnTerminate();
                }

                FSLogger.Error("NUIApp.OnTerminate END");
            }
        }

        /// <summary>
        /// After notifying the apps, a marker file is created (or truncated) at
        /// DISABLE_PRELOADING_FILE_PATH and its handle closed; a failure is only logged.
        /// </summary>
        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            FSLogger.Error("NUIApp.OnLowMemory");
            apps.ForEach(s => s.OnLowMemory());
            base.OnLowMemory(e);
            try
            {
                FSLogger.Error("[OnLowMemory] Make File to avoid auto relaunch, we do not exit multiview");
                File.Create(MVConfig.DISABLE_PRELOADING_FILE_PATH).Dispose();
            }
            catch (Exception ex)
            {
                FSLogger.Error("Fail to create file : $" + ex.Message);
            }
        }

        /// <summary>
        /// Text resources follow the new locale, apps receive the locale string, and the running
        /// session is then asked to exit with RETURN_KEY.
        /// </summary>
        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            FSLogger.Error("NUIApp.OnLocaleChanged");
            base.OnLocaleChanged(e);

            TextResource.TextResource.Resources.Culture = new CultureInfo(
                            LanguageUtil.ConvertTizenLocaleToDotnetLocale(e.Locale));

            apps.ForEach(s => s.OnLocaleChanged(e.Locale?.ToString()));

            Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.RETURN_KEY);
        }
        #endregion END

        /// <summary>
        /// Called by a WaitRelease registered in Hide. The show list is checked before the hide
        /// list, and an object in neither is logged as an exception.
        /// </summary>
        public void OnRelease(object userdata)
        {
            FSLogger.Error($"OnRelease : {userdata}");

            WaitRelease wr = userdata as WaitRelease;
            if (wr == null)
            {
                FSLogger.Exception(new Exception("wr is null"));
                return;
            }

            if (listWrShow.Contains(wr))
            {
                FSLogger.Error($"listWrShow.Contains. Count:{listWrShow.Count}");

                listWrShow.Remove(wr);
                if (listWrShow.Count == 0)
                {
                    ShowLater();
                }
            }
            else if (listWrHide.Contains(wr))
            {
                FSLogger.Error($"listWrHide.Contains. Count:{listWrHide.Count}");

                listWrHide.Remove(wr);
                if (listWrHide.Count == 0)
                {
                    HideLater();
                }
            }
            else
            {
                FSLogger.Exception(new Exception("any list don't have wr object"));
            }
        }

        public void OnServiceReady(string command)
        {
            FSLogger.Error("OnServiceReady " + command);
            if (command == "change_source_menu_visibility")
            {
                ChangeSourceMenuVisibility();
            }
        }

        // FSPowerManager.IListener
        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            FSLogger.Error($"PowerState: {previous} -> {current}");
            // With app-booting support power changes are ignored; otherwise only a change from ON
            // to Suspend_Mem hides the effector.
            if (CommonConfig.IsAppBootingSupport)
            {
                return;
            }
            if (previous == PowerState.ON && current == PowerState.Suspend_Mem)
            {
                EffectorManager.Hide(false, "OnPowerChange");
            }
        }

        /// <summary>
        /// Raised by vsFactory.OnInitDone after Initialize. Success continues with InternalStart;
        /// failure requests exit with VS_ENABLE_FAIL.
        /// </summary>
        private void OnVSEnableDone(bool done)
        {
            MVLogger.Error(MVLogger.MVScenario.MM, $"OnVSEnableDone:{done}");

            if (done)
            {
                InternalStart();
            }
            else
            {
                Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.VS_ENABLE_FAIL);
            }
        }

        /// <summary>
        /// Subscribed in PreInitializePhase1. Does nothing when no session is active; otherwise the
        /// boot file is removed before finalizing.
        /// </summary>
        private void OnRequestExit()
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "OnRequestExit");
            if (AlreadyFinalize())
            {
                return;
            }

            DeleteMultiviewBootFile();
            InternalFinalize();
        }

        private void SetWindowProperties()
        {
            FSLogger.Error($"SetWindowProperties IsHighDimension : {ResourceUtility.IsHighDimension}");

            NUIWindow.Instance.BackgroundColor = Color.Transparent;
            NUIWindow.Instance.Hide();
            NUIWindow.Instance.AddAuxiliaryHint("wm.policy.win.deiconify.update", "1");
            NUIWindow.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
        }

        /// <summary>
        /// A null language value keeps the current culture; a read or conversion failure is logged
        /// and ignored.
        /// </summary>
        private void SetCultureInfo()
        {
            try
            {
                string lang = Vconf.GetString("db/menu_widget/language");
                if (lang != null)
                {
                    FSLogger.Error("VCONF_MENU_LANGUAGE: " + lang);

                    TextResource.TextResource.Resources.Culture =
                        new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(lang));
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error("SetCultureInfo Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// One-shot: OnRenderTimer returns false, which stops the NUI timer after its first tick,
        /// one second after start.
        /// </summary>
        private void StartRenderTimer()
        {
            timerForRender = new Timer(1000);
            timerForRender.Tick += OnRenderTimer;
            timerForRender.Start();
        }

        private bool OnRenderTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("Main Window RenderOnce");
            // Same delayed, unawaited collection as in Finalize, issued before the single render.
            Task.Factory.StartNew(async () =>
            {
                await Task.Delay(100);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }).ConfigureAwait(false);
            NUIWindow.Instance.RenderOnce();
            return false;
        }

        /// <summary>
        /// Sets six source-menu entries to Off.
        /// </summary>
        private void ChangeSourceMenuVisibility()
        {
            Singleton<ServiceManager>.GetInstance().InvokeService("change_source_menu_visibility", new Dictionary<string, string>() {
                { "AddToHome", "Off" },
                { "AnynetPlus", "Off" },
                { "Edit", "Off" },
                { "SetUpTV", "Off" },
                { "UniversalRemote", "Off" },
                { "ViewInformation", "Off" }
            });
        }

        /// <summary>
        /// Both boot-file wrappers do nothing without app-booting support.
        /// </summary>
        private void CreateMultiviewBootFile()
        {
            if (!CommonConfig.IsAppBootingSupport)
                return;
            appBottingHandler.CreateMultiviewBootFile();
        }

        private void DeleteMultiviewBootFile()
        {
            if (!CommonConfig.IsAppBootingSupport)
                return;
            appBottingHandler.DeleteMultiviewBootFile();
        }
    }
}
