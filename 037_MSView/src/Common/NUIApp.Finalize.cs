/*
 * Tears down a multiview session in two stages. InternalFinalize marks the session ended
 * (isFinalizeDone) and busy (isProcessingFinalize), then runs InternalStopPhase1 and
 * InternalStopPhase2 synchronously. It then queues Finalize on FSEventManager with high priority.
 * isProcessingFinalize is cleared only after that queued Finalize runs, and OnAppControlReceived
 * drops requests until then. checkAppPauseState decides whether the effector is hidden at once or
 * left shown until a frame-rendered callback hides it.
 */
using System;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.AddView;
using MSView.Controls.Common;
using MSView.Controls.Effector;
using MSView.Controls.KPI;
using MSView.Controls.Layout;
using MSView.Controls.Mobile;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.ScreenSize;
using MSView.Controls.SourceInfo;
using MSView.Controls.Sound;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Controls.VirtualScreen;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout;
using MSView.Views.PopupState;
using Vconf = Tizen.TV.System.Vconf;

namespace MSView.Common
{
    partial class NUIApp
    {
        /// <summary>
        /// Called from OnTerminate and OnRequestExit, both of which skip it once isFinalizeDone is
        /// already true.
        /// </summary>
        private void InternalFinalize()
        {
            Booster booster = new Booster();
            booster.Start("InternalFinalize");
            // Set before the stop phases, so AlreadyFinalize and OnFrameRenderedCallback already
            // see the session as ended during teardown.
            isFinalizeDone = true;
            isProcessingFinalize = true;
            InternalStop();

            // Finalize runs later from the event queue; the Booster started above is stopped
            // inside that callback.
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(o =>
            {
                MVLogger.Error(MVLogger.MVScenario.MM, "InternalFinalize. Call Finalize in FSEventManager w/ High priority!");
                Finalize();
                isProcessingFinalize = false;
                booster.Stop("InternalFinalize");
            }),
            new FSEventManager.Object(this),
            FSEventManager.Priority.High);
        }

        private void InternalStop()
        {
            InternalStopPhase1();
            InternalStopPhase2();
        }

        private void InternalStopPhase1()
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "InternalStopPhase1 START");

            Singleton<MVMultiHDMIController>.GetInstance().Terminate();
            Singleton<ScreenListManager>.GetInstance().Terminate();
            Singleton<KeyMonitor>.GetInstance().Terminate();
            bixbyControl.FinalizeBixby();
            mouseControl.FinalizeMouse();
            Singleton<AutoRotationControl>.GetInstance().Terminate();
            Singleton<MSView.Controls.Voice.TTSControl>.GetInstance().Terminate();

            debugMessageView?.Terminate();
            // When not paused, the effector is shown during teardown; the paused case is handled
            // at the end of InternalStopPhase2.
            if (!checkAppPauseState)
            {
                EffectorManager.Show(true, true, "InternalStopPhase1");
            }

            // The off reason from Exiter decides how vsFactory reallocates apps after the
            // multiview window is released.
            vsFactory.CheckOffReason();
            vsFactory.AllocMVWindowOnTerminate();
            vsFactory.ReallocAppByOffReason(Singleton<Exiter>.GetInstance().GetOffReason());

            Singleton<ResourceCenterControl>.GetInstance().Terminate();

            // May relaunch the visual controller, which shows the effector again.
            CheckIfNeedToLaunchVisualController();

            Singleton<MVInfoController>.GetInstance().SetInfoVconfOff();

            vsFactory.DisableVirtualScreen();

            MVLogger.Error(MVLogger.MVScenario.MM, "InternalStopPhase1 END");
        }

        private void InternalStopPhase2()
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "InternalStopPhase2 START");

            // The recent composition is saved while layout and screen state still exist, before
            // SaveControl and the layout factories are terminated.
            Singleton<SaveControl>.GetInstance().SaveRecentComposition();

            Singleton<EffectorManager>.GetInstance().Terminate();
            Singleton<ScreenManager>.GetInstance().ClearContentType();
            Singleton<MVLayoutFactory>.GetInstance().Terminate();
            Singleton<MVLayoutUIFactory>.GetInstance().Terminate();
            Singleton<SaveControl>.GetInstance().Terminate();
            Singleton<PopupControl>.GetInstance().Terminate();
            Singleton<UIControl>.GetInstance().Terminate();

            Singleton<SoundDistributionControl>.GetInstance().Terminate();

            Singleton<ReversedMirroringControl>.GetInstance().Terminate();
            Singleton<ModeControl>.GetInstance().Terminate();
            Singleton<ScreenSizeOrderControl>.GetInstance().Terminate();
            Singleton<ScreenSizeControl>.GetInstance().Terminate();
            Singleton<FocusControl>.GetInstance().Terminate();
            Singleton<VolumeInfoManager>.GetInstance().Terminate();
            Singleton<SoundBannerControl>.GetInstance().Terminate();
            Singleton<ToastPopupControl>.GetInstance().Terminate();
            Singleton<AddScreenButtonControl>.GetInstance().Terminate();
            Singleton<Controls.ScreenSwitch.ScreenSwitchControl>.GetInstance().Terminate();

            Singleton<ScreenColumnManager>.GetInstance().Terminate();

            if (CommonConfig.IsAppBootingSupport)
            {
                appBottingHandler.Terminate();
            }

            // When paused, the effector is hidden immediately. Otherwise it stays shown and
            // OnFrameRenderedCallback hides it once the next frame has rendered.
            if (checkAppPauseState)
            {
                EffectorManager.Hide(false, "InternalStopPhase2");
            }
            else
            {
                MVLogger.Error(MVLogger.MVScenario.MM, "Call AddFrameRenderedCallback");
                Booster booster = new Booster();
                booster.Start("InternalStopPhase2");
                EffectorManager.Show(false, true, "InternalStopPhase2");
                Window.Instance.AddFrameRenderedCallback(new Window.FrameCallbackType(OnFrameRenderedCallback), 0);
            }

            MVLogger.Error(MVLogger.MVScenario.MM, "InternalStopPhase2 END");
        }

        /// <summary>
        /// Runs from the FSEventManager queue after both stop phases. OnVSEnableDone is detached
        /// before vsFactory is terminated, mirroring Initialize, which attaches it.
        /// </summary>
        private void Finalize()
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "Finalize START");

            Singleton<SpeakerManager>.GetInstance().Terminate();
            powerManager.Terminate();
            externalRequestControlFactory.Terminate();
            Singleton<StateMachineControl>.GetInstance().Terminate();
            Singleton<ContainerControl>.GetInstance().Terminate();

            vsFactory.OnInitDone -= OnVSEnableDone;
            vsFactory.Terminate();

            Singleton<AppAllocatorControl>.GetInstance().Terminate();
            Singleton<ScreenListManager>.GetInstance().ClearAllDatas();
            Singleton<Exiter>.GetInstance().Terminate();
            Singleton<KPIManager>.GetInstance().Terminate();
            Singleton<AvocAPIHandler>.GetInstance().Terminate();
            Singleton<MVGameModeControl>.GetInstance().Terminate();
            MenuItemHandler.EnableMenuItems();
            P2PListenAlways.Disable();
            Singleton<ScreenTypeControl>.GetInstance().SetScreenType(ScreenType.Invalid, false);

            // A forced collection runs on the thread pool after a 100 ms delay; the task is not
            // awaited, so Finalize continues at once.
            Task.Factory.StartNew(async () =>
            {
                await Task.Delay(100);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }).ConfigureAwait(false);
            // A one-shot render of the main window follows one second later, through
            // OnRenderTimer.
            StartRenderTimer();
            FSLogger.Info("Set vconf(memory/multiscreen/ui_mode, off)");
            Vconf.SetString("memory/multiscreen/ui_mode", "off");

            MVLogger.Error(MVLogger.MVScenario.MM, "Finalize END");
        }

        private bool AlreadyFinalize()
        {
            if (isFinalizeDone)
            {
                FSLogger.Error("NUIApp is already finalized.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hides the effector only while the session is still ended; if Initialize has cleared
        /// isFinalizeDone meanwhile, the effector is left alone.
        /// </summary>
        private void OnFrameRenderedCallback(int id)
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "OnFrameRenderedCallback called");

            if(isFinalizeDone)
            {
                EffectorManager.Hide(NeedToDelayForTerminate(), "OnFrameRenderedCallback");
            }
            else
            {
                //NUIApp.InternalStart() and NUIApp.OnFrameRenderedCallback() are called simultaneously.
                MVLogger.Error(MVLogger.MVScenario.MM, "Do NOT handle this callback!!!");
            }

            Booster booster = new Booster();
            booster.Stop("OnFrameRenderedCallback");
        }

        /// <summary>
        /// True unless the off app is the CSFS app or one of MVConfig.TvViewerList. The result is
        /// the first argument to EffectorManager.Hide here and in OnPause.
        /// </summary>
        private bool NeedToDelayForTerminate()
        {
            string offAppId = Singleton<MVInfoController>.GetInstance().GetOffAppId();
            return !(offAppId == CommonConfig.CSFSAppID || MVConfig.TvViewerList.Contains(offAppId));
        }

        /// <summary>
        /// Both the support flag and the running-state flag must be set.
        /// </summary>
        private void CheckIfNeedToLaunchVisualController()
        {
            FSLogger.Error("CheckIfNeedToLaunchVisualController START");
            if (CommonConfig.IsVisualControllerSupport && CommonConfig.IsVisualControllerRunningState)
            {
                Singleton<AppLauncher>.GetInstance().LaunchApp("com.quavilor.tv.visualcontroller", AppLauncher.LaunchType.Normal);
                EffectorManager.Show(true, true, "CheckIfNeedToLaunchVisualController");
            }
            FSLogger.Error("CheckIfNeedToLaunchVisualController END");
        }
    }
}
