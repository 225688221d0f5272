/*
 * Brings a multiview session up in two steps. Initialize runs from OnAppControlReceived on a fresh
 * launch. It clears isFinalizeDone, initializes the core controls, raises and later shows the main
 * window, and subscribes OnVSEnableDone to vsFactory.OnInitDone. InternalStart runs only when that
 * event reports success, and initializes the UI-level controls that InternalStopPhase2 later
 * terminates.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.AddView;
using MSView.Controls.Common;
using MSView.Controls.Common.Test;
using MSView.Controls.Effector;
using MSView.Controls.KPI;
using MSView.Controls.Layout;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Controls.ScreenSize;
using MSView.Controls.SourceInfo;
using MSView.Controls.Sound;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Controls.VirtualScreen;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout;

namespace MSView.Common
{
    partial class NUIApp
    {
        /// <summary>
        /// Called from OnVSEnableDone(true). The multiview window is allocated before the save,
        /// popup, layout UI and UI controls are initialized.
        /// </summary>
        private void InternalStart()
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "InternalStart START");

            Singleton<VolumeInfoManager>.GetInstance().Initialize();
            Singleton<ModeControl>.GetInstance().Initialize();
            Singleton<FocusControl>.GetInstance().Initialize();
            Singleton<ScreenSizeControl>.GetInstance().Initialize();
            Singleton<ScreenSizeOrderControl>.GetInstance().Initialize();
            Singleton<SoundDistributionControl>.GetInstance().Initialize();
            Singleton<ReversedMirroringControl>.GetInstance().Initialize();
            Singleton<SoundBannerControl>.GetInstance().Initialize();

            vsFactory.AllocMVWindowOnInternalStart();

            Singleton<SaveControl>.GetInstance().Initialize();
            Singleton<Views.PopupState.PopupControl>.GetInstance().Initialize();

            Singleton<MVLayoutUIFactory>.GetInstance().Initialize();
            Singleton<UIControl>.GetInstance().Initialize();
            Singleton<EffectorManager>.GetInstance().Init();
            Singleton<MSView.Controls.Voice.TTSControl>.GetInstance().Init();
            Singleton<AutoRotationControl>.GetInstance().Initialize();

            bixbyControl.InitiallizeBixby();
            mouseControl.InitiallizeMouse();
            MenuItemHandler.DisableMenuItems();
            P2PListenAlways.Enable();

            Singleton<ToastPopupControl>.GetInstance().Initialize();
            Singleton<AddScreenButtonControl>.GetInstance().Initialize();
            Singleton<ScreenColumnManager>.GetInstance().Initialize();
            Singleton<Controls.ScreenSwitch.ScreenSwitchControl>.GetInstance().Initialize();

            Singleton<ScenarioTracker>.GetInstance().Initialize();

            MVLogger.Error(MVLogger.MVScenario.MM, "InternalStart END");
        }

        private void Initialize()
        {
            // Cleared first, so OnAppControlReceived treats later requests as relaunches and
            // OnFrameRenderedCallback stops hiding the effector.
            isFinalizeDone = false;

            Singleton<MVGameModeControl>.GetInstance().Initialzie();
            Singleton<AvocAPIHandler>.GetInstance().Initialize();
            Singleton<KeyMonitor>.GetInstance().Initialize();
            // The effector is shown while the session starts; OnResume hides it.
            EffectorManager.Show(true, false, "Initialize");
            Singleton<ResourceCenterControl>.GetInstance().Initialize();

            SetMVInfoVconfOn();

            Singleton<ContainerControl>.GetInstance().Initialize();

            FSLogger.CheckTime("MSprofileMajor MainWindow Raise");
            // The main window is raised here but only shown at the end, after the remaining
            // controls are initialized.
            Window.Instance.Raise();

            externalRequestControlFactory.Initialize();
            vsFactory.Initialize();
            // Attached after vsFactory.Initialize; Finalize detaches it before
            // vsFactory.Terminate.
            vsFactory.OnInitDone += OnVSEnableDone;

            Singleton<Exiter>.GetInstance().Initialize();
            Singleton<ScreenListManager>.GetInstance().Initialize();
            Singleton<AppAllocatorControl>.GetInstance().Initialize();

            Singleton<StateMachineControl>.GetInstance().Initialize();
            Singleton<MVMultiHDMIController>.GetInstance().Initialize();

            powerManager.Initialize();

            Singleton<SpeakerManager>.GetInstance().Initialize();

            Singleton<KPIManager>.GetInstance().Initialize();

            Window.Instance.Show();

            // Initialized only under app-booting support, matching the conditional terminate in
            // InternalStopPhase2.
            if (CommonConfig.IsAppBootingSupport)
            {
                appBottingHandler.Initialize();
            }
        }

        private void SetMVInfoVconfOn()
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "SetMVInfoVconfOn");
            Singleton<MVInfoController>.GetInstance().SetInfoVconfOn();
        }
    }
}
