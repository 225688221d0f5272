/*
 * Prepares the application before any launch request. PreInitializePhase1 runs from OnCreate: it
 * forces early creation of singletons, and builds vsFactory, powerManager, the external request
 * factory and the boot handler. It also hides the main window and starts two background jobs.
 * asyncTask runs PreInitializePhase2, whose end sets isPreInitializePhase2Done;
 * OnAppControlReceived waits on that task if a launch arrives first. The other job creates the
 * bixby and mouse controls and the debug helpers.
 */
using System;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.AddView;
using MSView.Controls.Common;
using MSView.Controls.Common.Test;
using MSView.Controls.Effector;
using MSView.Controls.Layout;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using MSView.Controls.SourceInfo;
using MSView.Controls.Sound;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Controls.VirtualScreen;
using MSView.Models;
using MSView.Models.CoBAComponent;
using MSView.Views.MVLayout;
using SaveDataManagerN = Tizen.TV.ScreenOnScreen.MMOSaveData.SaveDataManager;

namespace MSView.Common
{
    partial class NUIApp
    {
        #region PreInitialize

        internal void PreInitializePhase1()
        {
            FSLogger.CheckTime("PreInitializePhase1");

            // GetInstance calls whose result is discarded only force the singleton to be created
            // at this point.
            Singleton<EntityMap>.GetInstance();
            Singleton<MSWindowLayer>.GetInstance();
            Singleton<Controls.MVLayout.MVLayoutFactory>.GetInstance().PreInitialize();

            // vsFactory must exist before PreInitializeAsync below and before any app-control
            // request uses it.
            vsFactory = new Controls.VirtualScreen.VirtualScreenFactory();
            Singleton<ResourceCenterControl>.GetInstance().PreInitialize();

            Singleton<MVLayoutUIFactory>.GetInstance().PreInitialize();
            Singleton<UIControl>.GetInstance().PreInitialize();

            Singleton<ContainerControl>.GetInstance();
            Singleton<KeyMonitor>.GetInstance();
            Singleton<DelayJobControl>.GetInstance();

            // powerManager is used later in OnCreate (PreInitialize) and by CheckPowerStateValid.
            powerManager = new Controls.System.PowerManager();
            lastCompositionDataControl = new Controls.Common.LastCompositionDataControl();

            MainWindowLowerShow();

            Singleton<AutoRotationControl>.GetInstance().PreInitialize();

            Singleton<Controls.MVLayout.MVLayoutFactory>.GetInstance().PreInitializeAsync();

            Singleton<StateMachineControl>.GetInstance();

            // Removing before adding keeps a single OnRequestExit subscription even if this method
            // runs more than once.
            Singleton<Exiter>.GetInstance().OnRequestExit -= OnRequestExit;
            Singleton<Exiter>.GetInstance().OnRequestExit += OnRequestExit;
            // Created only once and handed to vsFactory.PreInitializeAsync.
            if (externalRequestControlFactory == null)
            {
                externalRequestControlFactory = new Controls.ExternalRequest.ExternalRequestControlFactory();
            }
            vsFactory.PreInitializeAsync(externalRequestControlFactory);

            appBottingHandler = new Controls.System.AppBootingHandler();
            
            // Exceptions from PreInitializePhase2 are caught and logged inside the task body, so
            // they do not fault the task.
            asyncTask = new Task(() =>
            {
                try
                {
                    PreInitializePhase2();
                }
                catch(Exception ex)
                { 
                    FSLogger.Exception(ex);
                }
            });

            // Task.Start queues the task on the default scheduler, so Phase2 runs on a thread-pool
            // thread.
            this.asyncTask.Start();

            // These controls are created off the UI thread; ProcessBixbyInit creates bixbyControl
            // itself if it is still null.
            FSParallelThread.Task(o =>
            {
                if (bixbyControl == null)
                {
                    bixbyControl = new Controls.Bixby.BixbyControl();
                }
                if (mouseControl == null)
                {
                    mouseControl = new Controls.Mouse.MouseControl();
                }

                Singleton<ReversedMirroringControl>.GetInstance().PreInitialize();
                Singleton<MSView.Controls.KPI.KPIManager>.GetInstance();
                Singleton<ToastPopupControl>.GetInstance();

                // The white list is preloaded on every non-release image; the debug message view
                // is created only on debug images.
                if (CommonConfig.ImageType != MVConfig.ImageType.Release)
                {
                    WhiteListLoader.Preload();
                }
                if (CommonConfig.ImageType == MVConfig.ImageType.Debug)
                {
                    debugMessageView = new Views.DebugMessageView();
                }

                Singleton<ScenarioTracker>.GetInstance();
                
                return null;
            }, null, false, 5000);

        }

        /// <summary>
        /// Runs from asyncTask, or synchronously from CheckIfPreInitializePhase2Performed.
        /// isPreInitializePhase2Done is set only after both steps finish.
        /// </summary>
        internal void PreInitializePhase2()
        {
            FSLogger.Error("PreInitializePhase2 START");
            InitSingleton();
            ClearModeVconf();
            isPreInitializePhase2Done = true;
            FSLogger.Error("PreInitializePhase2 END");
        }

        //Worker Thread
        private void InitSingleton()
        {
            FSLogger.Error("InitSingleton START");
            Singleton<KeyMonitor>.GetInstance().PreInitialize();
            Singleton<ResourceCenterControl>.GetInstance().PreInitializeAsync();

            Singleton<ModeControl>.GetInstance().PreInitialize();
            Singleton<FocusControl>.GetInstance().PreInitialize();
            Singleton<SoundDistributionControl>.GetInstance().PreInitialize();
            Singleton<UIControl>.GetInstance().PreInitializeAsync();

            Singleton<ScreenListManager>.GetInstance();
            Singleton<AppAllocatorControl>.GetInstance();
            Singleton<MVMultiHDMIController>.GetInstance();
            Singleton<SpeakerManager>.GetInstance();
            Singleton<EffectorManager>.GetInstance();
            Singleton<VolumeInfoManager>.GetInstance();

            Singleton<AccessibilityManager>.GetInstance().Initialize();
            Singleton<MVInfoController>.GetInstance();

            Singleton<SaveDataManagerN>.GetInstance().Initialize(DB.PATH_SHARED_TRUSTED, true);

            Singleton<TVSLastSourceHandler>.GetInstance();

            Singleton<AvocAPIHandler>.GetInstance();
            Singleton<ScreenResourceControl>.GetInstance();

            Singleton<AddScreenButtonControl>.GetInstance();
            Singleton<ScreenTypeControl>.GetInstance();

            Singleton<ScreenManager>.GetInstance();
            FSLogger.Error("InitSingleton END");
        }

        private void ClearModeVconf()
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "ClearModeVconf");
            Singleton<MVInfoController>.GetInstance().ClearInfoVconf();
        }

        /// <summary>
        /// Only hides the main window; Initialize raises and shows it when a session starts.
        /// </summary>
        private void MainWindowLowerShow()
        {
            MVLogger.Error(MVLogger.MVScenario.MM, "MSprofileMajor0 MainWindow Lower Show");
            Window.Instance.Hide();
        }
        #endregion
    }
}
