/*
 * Tracks whether the screen is portrait or landscape, using a display rotator when the platform
 * supports one and an auto-rotation sensor otherwise, and turns rotation events into multiview
 * launches, exits and animations. PreInitialize picks the source and reads the starting state.
 * Initialize and Terminate bracket the active period, hooking the delay-job rotation callback and,
 * when the rotator reports NotReady, the root window's portrait and landscape resize handlers.
 * DisplayRotator_DataUpdated carries most of the logic: it shows or hides the wind animation,
 * records the state at rotation start, launches multiview when launch data is pending and the
 * screen is portrait, and asks multiview to exit when it was auto-run and the screen goes back to
 * landscape. OnRotation passes the current state to listeners, or queues it while the state
 * machine is mid-change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MSView.Common;
using MSView.TextResource;
using MSView.Controls.Common;
using MSView.Controls.Effector;
using MSView.Controls.KPI;
using MSView.Controls.Screen;
using MSView.Controls.SourceInfo;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Models;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.MVLayout;
using MSView.Models.Screen;
using MSView.Views.MVLayout;
using NUI = Tizen.NUI;
using Tizen.Applications;
using Tizen.Sensor;
using Tizen.TV.Application.Window;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ScreenOnScreen;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using Tizen.TV.System.DisplayRotator;
using Tizen.TV.System.Mbr;
using win = Tizen.NUI.Window;

namespace MSView.Controls.System
{
    /// <summary>
    /// Shared through the Singleton base; every handler below reads and writes the same instance
    /// fields, so call order between the rotator callback, the resize handlers and the state
    /// machine decides the outcome.
    /// </summary>
    internal class AutoRotationControl : Singleton<AutoRotationControl>
    {
        #region member Variables
        /// <summary>
        /// Together with the 200 ms interval below, the rotating-window poll ends after at most 11
        /// ticks: ticks 1 to 10 each raise the count from 0 to 10, and on tick 11 the count equals
        /// 10, so the effector is hidden. That is about 2.2 seconds.
        /// </summary>
        private const int MAX_WINDOW_ROTATING_CHECK_COUNT = 10;
        private const int WINDOW_ROTATING_CHECK_TIME = 200;
        public bool RotatingState { get; private set; } = false;  // True : Display Rotator is Rotating . MSView Run old Mode.
        public bool RotateAbnormalState { get; set; } = false;    // True : Need to check Rotate During Multiview.
        /// <summary>
        /// Angle taken from the first Unknown-orientation update of a rotation; later updates are
        /// measured as a distance from it. Set back to 0 when a rotation ends with the rotator not
        /// in NotReady.
        /// </summary>
        private int initRotateAngle = 0;
        private readonly string VconfKeyShopMode = "db/menu/support/use_mode"; // ShopMode
        /// <summary>
        /// Every read writes a log line with the current rotation state. Initialize and Terminate
        /// set the backing field directly, which skips this setter.
        /// </summary>
        private bool IsInitialized
        {
            get { FSLogger.Error(string.Format("Initialized:{0} CurrentState:{1}", initialized, currentRotationState)); return initialized; }
            set { initialized = value; }
        }
        private RotationState currentRotationState = RotationState.Invalid;
        /// <summary>
        /// Invalid means no rotation is being processed. The processing stage of
        /// DisplayRotator_DataUpdated sets it, and so does a successful auto-run launch. While it
        /// holds a value, further processing-stage updates return early.
        /// </summary>
        private RotationState startRotationState = RotationState.Invalid;   // It is used for checking ScreenChanging.

        /// <summary>
        /// Orientation at Initialize or at the last handled OnRotation; CheckUpdatForSameLayout
        /// compares the live orientation against it.
        /// </summary>
        private DisplayRotatorOrientation prevDisplayRotatorOrientation = DisplayRotatorOrientation.Unknown; //CheckUpdatForSameLayout

        private AutoRotationSensor sensor = null;
        private DisplayRotator displayRotator = null;
        /// <summary>
        /// Launch data kept by SetLaunchMultiview until CheckLaunchMultiview uses or drops it. A
        /// non-null value also lets the preparing stage show the wind before Initialize.
        /// </summary>
        private AppControl.ExtraDataCollection extraData = null;
        /// <summary>
        /// Set by OnRotation when a portrait rotation finds more than three screens.
        /// OnCompleteStatusEvent or OnRemoveWind reads it once to show the rearranged-screens
        /// toast, then clears it.
        /// </summary>
        private bool isScreenCountChange = false;
        private bool initialized = false;
        /// <summary>
        /// True after this class launched multiview itself. A later return to landscape then
        /// requests an exit instead of a relaunch.
        /// </summary>
        private bool isAutoRunState = false;
        private bool isGraphicZoomState = false;
        private bool isPreviewLaunchState = false;
        /// <summary>
        /// Set by OnRotation and cleared at the preparing stage of a rotation. With the rotator
        /// active, the resize handlers use it so they do not call OnRotation a second time for the
        /// same rotation.
        /// </summary>
        private bool isProcessDeviceRotation = false;
        /// <summary>
        /// True only between PreInitialize and Initialize. SetLaunchMultiview launches immediately
        /// only in this window, and CheckMultiViewExecutable tolerates a portrait orientation only
        /// in this window.
        /// </summary>
        private bool isFirstRun = false;
        /// <summary>
        /// Marks a wind animation shown on the NotReady path, so that Terminate hides it if it is
        /// still up.
        /// </summary>
        private bool isShowWindByRotation = false;
        /// <summary>
        /// Value last read by CheckAutoRunforfirsttime. Terminate writes false back to the stored
        /// key only when this is true.
        /// </summary>
        private bool isAutoRunforfirsttime = false;
        private readonly string VconfKeyAutoRunForFirstTime = "db/multiscreen/autorun_for_first_time";

        // Checking _Launching_ _Multiview_ status until window rotating finish
        private NUI.Timer windowRotatingCheckTimer = null;
        /// <summary>
        /// Ticks seen while the window still reports rotating; reset on each timer start.
        /// </summary>
        private int currentWindowRotatingCheckCount = 0;

        // To implement a watermark, check if the accessory is switched on.
        private bool isSensorWorking = false;

        /// <summary>
        /// Raised by OnRotation with the current state, unless the request is deferred to the
        /// delay-job queue.
        /// </summary>
        public delegate void ChangeRotationState(RotationState CurrentStateSensorAPI);
        public event ChangeRotationState OnChangeRotationState;
        #endregion member Variables
        #region member Method
        /// <summary>
        /// Prefers the display rotator; the sensor is tried only when no rotator is supported. If
        /// neither is supported, both stay null and GetRotationState returns Invalid.
        /// </summary>
        public void PreInitialize()
        {
            FSLogger.Info("PreInitialize");
            bool displayRotatorSupport = DisplayRotator.IsSupported;
            FSLogger.Error(string.Format("displayRotatorSupport {0}", displayRotatorSupport));

            if (displayRotatorSupport)
            {
                UseDisplayRotator();
            }
            else
            {
                bool sensorSupport = AutoRotationSensor.IsSupported;
                FSLogger.Error(string.Format("sensorSupport {0}", sensorSupport));
                if (sensorSupport)
                {
                    UseAutoRotationSensor();
                }
            }

            // Read after the source is chosen, so the first state comes from the rotator's
            // orientation or the sensor's rotation.
            currentRotationState = GetRotationState();
            isFirstRun = true;
        }

        /// <summary>
        /// Must follow PreInitialize, because the rotator check below needs the object created
        /// there.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info("Initialize");
            isFirstRun = false;
            initialized = true;
            // Deferred DeviceRotate jobs come back through this subscription into OnRotation.
            // Terminate removes it.
            DelayJobControl.GetInstance().OnRotation += this.OnRotation;

            if(displayRotator != null){
                // setting previous handler
                prevDisplayRotatorOrientation = displayRotator.Orientation;
            }
            // Resize handlers are hooked only while the rotator reports NotReady or no rotator
            // exists as NotReady; Terminate removes them under the same test, read again at that
            // time.
            if (IsDiplayRotatorStatusNotReady())
            {
                isSensorWorking = true;  // It is not a display rotator.
                MVLayoutUIFactory.PresentationManager.GetMyRootView().PortraitHandler += this.OnChangeRootLayoutToPortrait;
                MVLayoutUIFactory.PresentationManager.GetMyRootView().LandscapeHandler += this.OnChangeRootLayoutToLandscape;
            }
            else
            {
               isSensorWorking = false;  // It may be display rotator.
            }
        }

        /// <summary>
        /// Stops reacting to rotation and clears the run state. Pending launch data and the
        /// rotation-angle fields are left as they are.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");

            // 1. Set Terminate state
            DelayJobControl.GetInstance().OnRotation -= this.OnRotation;
            initialized = false;
            isAutoRunState = false;
            startRotationState = RotationState.Invalid; // false: Unable to stop screen changing condition.
            if (IsDiplayRotatorStatusNotReady()) // display rotator off
            {
                MVLayoutUIFactory.PresentationManager.GetMyRootView().PortraitHandler -= this.OnChangeRootLayoutToPortrait;
                MVLayoutUIFactory.PresentationManager.GetMyRootView().LandscapeHandler -= this.OnChangeRootLayoutToLandscape;
            }

            // If the user moves to the app, not by the Device Rotate
            FSLogger.Error(string.Format("currentRotationState {0}", currentRotationState));
            // Writes false to the auto-run-first-time key at most once per read of true. A return
            // of -1 and any exception are only logged.
            if (isAutoRunforfirsttime)
            {
                try
                {
                    isAutoRunforfirsttime = false;
                    int ret = Vconf.SetBool(VconfKeyAutoRunForFirstTime, false);
                    FSLogger.Error(string.Format("==== set vconf ret = {0} // -1 means error", ret));
                }
                catch (Exception e)
                {
                    FSLogger.Error("==== Set VCONF Error " + e.Message + " ====");
                }
            }
            // Hides a wind left from the NotReady path. The flag is cleared afterwards in either
            // case.
            if (isShowWindByRotation)
            {
                EffectorManagerHandler duration = new EffectorManagerHandler();
                duration.HideAnimation("Terminate");
            }
            isShowWindByRotation = false;
        }
        #endregion member Method

        #region Using Sensors
        /// <summary>
        /// Removing before adding keeps a single subscription when this method runs more than once.
        /// </summary>
        private void UseDisplayRotator()
        {
            if (displayRotator == null)
            {
                // Subscribe the Sensor event handler
                displayRotator = new DisplayRotator();
                displayRotator.DataUpdated += DisplayRotator_DataUpdated;
            }
            else
            {
                displayRotator.DataUpdated -= DisplayRotator_DataUpdated;
                displayRotator.DataUpdated += DisplayRotator_DataUpdated;
            }
            FSLogger.Error(string.Format("displayRotator.Orientation: {0}",displayRotator.Status));
        }

        /// <summary>
        /// Start is called on every call, while the handler is removed and added again so it stays
        /// attached once.
        /// </summary>
        private void UseAutoRotationSensor()
        {
            if (sensor == null)
            {
                // Subscribe the Sensor event handler
                sensor = new AutoRotationSensor();
                sensor.Start();
                sensor.DataUpdated += Sensor_DataUpdated;
            }
            else
            {
                sensor.Start();
                sensor.DataUpdated -= Sensor_DataUpdated;
                sensor.DataUpdated += Sensor_DataUpdated;
            }
        }

        /// <summary>
        /// Either defers the rotation or raises OnChangeRotationState with the current state. If
        /// the state machine is changing status, a DeviceRotate job is queued instead, and it
        /// returns here through the Initialize subscription.
        /// </summary>
        private void OnRotation()
        {
            isProcessDeviceRotation = true;  // The app was changed in the Device rotation state.
            MVState curMVState = null;
            if (StateMachineControl.GetInstance().IsChangingStatus())
            {
                FSLogger.Error("********************************************************************");
                FSLogger.Error("Current[" + StateMachineControl.GetInstance().GetCurStatus() + "] it is not PostCondition or Init. Delay this request");
                FSLogger.Error("********************************************************************");
                DelayJobControl.GetInstance().AddDelayJob(DelayJobControl.DelayJobType.DeviceRotate, null, null, MultiViewOffReason.OTHERS);
            }
            else
            {
                curMVState = StateMachineControl.GetInstance().GetCurMVState();
                // Example: the state is portrait and four screens are open, or control mode will
                // return to four screens. The count exceeds SCREEN3, so the rearranged-screens
                // toast is shown once the change completes.
                if (currentRotationState == RotationState.Portrait && (curMVState.GetScreenCount() > (int)MVScreenPosition.SCREEN3 || (curMVState.IsControlMode() && StateMachineControl.GetInstance().ReturnStateFromControl.GetScreenCount() > (int)MVScreenPosition.SCREEN3)))
                {
                    isScreenCountChange = true;
                }
                OnChangeRotationState?.Invoke(currentRotationState);

                // Recorded after listeners run, so CheckUpdatForSameLayout compares against the
                // last orientation handled here.
                if (displayRotator != null)
                {
                    // setting previous handler
                    prevDisplayRotatorOrientation = displayRotator.Orientation;
                }
            }
        }
        #endregion Using Sensors

        #region handler
        /// <summary>
        /// Each update is either mid-rotation (Unknown orientation) or settled. Mid-rotation, the
        /// angle distance from the first sample picks a preparing stage, which shows the wind, or a
        /// processing stage, which decides the target state and launches or exits. Settled, it
        /// clears the rotating flags and hides the effector or polls until the window stops
        /// rotating.
        /// </summary>
        private void DisplayRotator_DataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            FSLogger.Error(string.Format("{0} / {1} / {2}", e.Angle, e.Status, e.Orientation));

            // Before Initialize, a NotReady status with a portrait orientation takes the
            // manual-rotation launch path.
            if (e.Status == DisplayRotatorStatus.NotReady && !IsInitialized
                && (e.Orientation == DisplayRotatorOrientation.Portrait180 || e.Orientation == DisplayRotatorOrientation.Portrait))
            {
                CheckLaunchMultiviewWhenRotatingManaually();
            }

            // Relies on the enum order: every status at or below Fail counts as abnormal. A
            // pending launch is then dropped and its wind hidden.
            if (e.Status <= DisplayRotatorStatus.Fail)
            {
                RotateAbnormalState = true;   // During MSView executing
                if (extraData != null)
                {
                    //Disable multiview, and identify normal status. Delete the wind screen.
                    EffectorManagerHandler viEffectManager = new EffectorManagerHandler();
                    viEffectManager.HideAnimation("DisplayRotator_DataUpdated");
                    extraData = null;
                }
            }

            if (e.Orientation == DisplayRotatorOrientation.Unknown)
            {
                // Only a zero value is replaced, so a first sample of 0 leaves the next sample to
                // set the base.
                if (initRotateAngle == 0)
                {
                    initRotateAngle = (int)e.Angle;
                }

                // Example: the base is 10. An angle of 45 gives 35, which is the preparing stage.
                // An angle of 65 gives 55, which is the processing stage. Exactly 46 matches
                // neither band.
                int rotatorangle = Math.Abs(initRotateAngle - (int)e.Angle);
                // Preparing band: distances 29 to 45.
                if (rotatorangle > 28 && rotatorangle < 46)
                {
                    // 34 / 41 / 48 == Preparing
                    FSLogger.Error(string.Format("{0}", rotatorangle));
                    // RotatingState is set right after this block, so the wind is shown once per
                    // rotation, and only if the app is active or a launch is pending.
                    if ((IsInitialized || (extraData != null)) && !RotatingState)
                    {
                        // Turn on the vertical effect
                        EffectorManagerHandler management = new EffectorManagerHandler();
                        management.SetEffectMode(EffectType.RotationAnimation_Wind);
                        management.ShowAnimation("DisplayRotator_DataUpdated");

                        isProcessDeviceRotation = false; // It is possible to call OnRotation
                        if (IsInitialized)
                        {
                            // Resize handlers and wind removal are hooked here so that the end of
                            // the rotation can run OnRotation and the toast checks.
                            MVLayoutUIFactory.PresentationManager.GetMyRootView().PortraitHandler += this.OnChangeRootLayoutToPortrait;
                            MVLayoutUIFactory.PresentationManager.GetMyRootView().LandscapeHandler += this.OnChangeRootLayoutToLandscape;
                            EffectorManager.GetInstance().OnRemoveWind += this.OnRemoveWind;
                        }
                    }
                    RotatingState = true;
                }
                else if (rotatorangle > 46 && rotatorangle < 60)
                {
                    // 60 == Processing
                    FSLogger.Error(string.Format("{0}", rotatorangle));

                    // Processing band: distances 47 to 59. The saved start state marks the
                    // rotation as handled until the settled update sets it back to Invalid.
                    if (startRotationState != RotationState.Invalid)
                    {
                        FSLogger.Error("Already State Changeing.");
                        return;
                    }
                    // Check Run condition
                    // starAppStateHandler save the state
                    startRotationState = currentRotationState;

                    // Update current rotation state
                    if (e.Status == DisplayRotatorStatus.Portrait)
                    {
                        // The target comes from Status and the angle. Portrait status with an
                        // angle strictly inside 0 to 90 or 180 to 270 gives Portrait, and any
                        // other angle gives Landscape; Landscape status does the reverse. Example:
                        // Landscape status at 200 gives Landscape, at 100 gives Portrait.
                        if ((e.Angle > 0 && e.Angle < 90) || (e.Angle > 180 && e.Angle < 270))
                        {
                            // 10 <= e.Angle <= 80 || 190 <= e.Angle < 260 = Portrait
                           FSLogger.Error("portrait");
                            currentRotationState = RotationState.Portrait;
                        }
                        else
                        {
                            FSLogger.Error("landscape");
                            currentRotationState = RotationState.Landscape;
                        }
                    }
                    else if (e.Status == DisplayRotatorStatus.Landscape)
                    {
                        if ((e.Angle > 0 && e.Angle < 90) || (e.Angle > 180 && e.Angle < 270))
                        {
                            // 10 <= e.Angle <= 80 || 190 <= e.Angle < 260 = landscape

                            FSLogger.Error("landscape");
                            currentRotationState = RotationState.Landscape;
                        }
                        else
                        {
                            FSLogger.Error("portrait");
                            currentRotationState = RotationState.Portrait;
                        }
                    }
                    else
                    {
                        // Any other status returns with startRotationState already set, so later
                        // processing-stage updates of this rotation return early as well.
                        return;
                    }

                    // CheckLaunchMultiview launches only if launch data is pending and the
                    // rotation state reads portrait; otherwise it drops the data.
                    if (isAutoRunState)
                    {
                        //After Executing. Terminate mutiview ( temp solution for multiview terminate from intel chip.)
                        Exiter.GetInstance().RequestExit(MultiViewOffReason.AUTO_ROTATION);
                    }
                    else
                    {
                        //CheckLaunchMultiview
                        CheckLaunchMultiview();
                    }
                }
            }
            else
            {
                // A settled orientation ends any preview launch, so the next executable check may
                // pass.
                isPreviewLaunchState = false;

                // Before Initialize, a settled update gives pending launch data one more try and
                // shows the magnification notice once after a graphic zoom.
                if (!IsInitialized)
                {
                    if (extraData != null)
                    {
                        CheckLaunchMultiview();
                    }

                    if (isGraphicZoomState)
                    {
                        isGraphicZoomState = false;

                        string displayText = string.Format(TextResource.TextResource.Resources.TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW,
                            TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE,
                            TextResource.TextResource.Resources.TV_SID_SETTINGS_CCJUL_MAGNIFICATION);

                        ToastPopupControl.GetInstance().ShowToastPopup(displayText, 3);
                    }
                }

                // NotReady status, or no rotator at all: the rotator is not driving the rotation,
                // so the resize handlers and sensor-working flag decide what happens.
                if (IsDiplayRotatorStatusNotReady())
                {
                    if (isAutoRunState && (e.Orientation == DisplayRotatorOrientation.Landscape || e.Orientation == DisplayRotatorOrientation.Landscape180))
                    {
                        //After Executing. Terminate mutiview ( temp solution for multiview terminate from intel chip.)
                        Exiter.GetInstance().RequestExit(MultiViewOffReason.AUTO_ROTATION);
                    }
                    else if (IsInitialized)
                    {
                        // Refreshed from the orientation, because the angle stages that normally
                        // set it were not run.
                        currentRotationState = GetRotationState();
                        if (isSensorWorking)
                        {
                            // On a smart monitor that is not a game screen monitor, having exactly
                            // two viewer screens open ends multiview. The portrait handler is
                            // removed first so the resize does not call OnRotation.
                            if (CommonConfig.IsSmartMonitorSupport && !CommonConfig.IsGameScreenMonitor && IsMultiHDMI())
                            {
                                MVLayoutUIFactory.PresentationManager.GetMyRootView().PortraitHandler -= this.OnChangeRootLayoutToPortrait;
                                Exiter.GetInstance().RequestExit(MultiViewOffReason.NOT_SUPPORTED_2HDMI);
                            }
                            else
                            {
                                // Turn on the vertical effect
                                EffectorManagerHandler management = new EffectorManagerHandler();
                                management.SetEffectMode(EffectType.RotationAnimation_Wind);
                                management.ShowAnimation("DisplayRotator_DataUpdated");
                                isShowWindByRotation = true;
                                StateMachineControl.GetInstance().OnCompleteStatus += OnCompleteStatusEvent;
                                EffectorManager.GetInstance().OnRemoveWind += this.OnRemoveWind;
                            }
                        }
                        else
                        {
                            // isSensorWorking was false at Initialize, so no resize handlers are
                            // hooked and the rotation is passed on directly.
                            FSLogger.Error("Power off accessories during rotation");
                            this.OnRotation();
                        }
                    }
                }
                else
                {
                    // reset rotating state
                    MVLayoutUIFactory.PresentationManager.GetMyRootView().PortraitHandler -= this.OnChangeRootLayoutToPortrait;
                    MVLayoutUIFactory.PresentationManager.GetMyRootView().LandscapeHandler -= this.OnChangeRootLayoutToLandscape;
                    initRotateAngle = 0;
                    RotatingState = false;
                    RotateAbnormalState = false;

                    // An auto-run multiview that ends in landscape exits, and the wind is hidden
                    // at the same time.
                    if (isAutoRunState && (e.Orientation == DisplayRotatorOrientation.Landscape || e.Orientation == DisplayRotatorOrientation.Landscape180))
                    {
                        //After Executing. Terminate mutiview ( temp solution for multiview terminate from intel chip.)
                        Exiter.GetInstance().RequestExit(MultiViewOffReason.AUTO_ROTATION);
                        HideScreenEffector();
                    }
                    else
                    {
                        // Cleared here so the next rotation's processing stage is not taken as
                        // already handled.
                        startRotationState = RotationState.Invalid;
                        // If the window is still turning, the effector stays up and the timer
                        // polls until it stops or the tick limit is reached.
                        if (win.Instance.IsWindowRotating())
                        {
                            StartWindowRotatingCheckTimer();
                        }
                        else
                        {
                            HideScreenEffector();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Set handler and Check launching condtion after complete state changing.
        /// </summary>
        private void OnCompleteStatusEvent(MVState src, MVState dest, Status status, RequestInfo info)
        {
            // Returns before the switch, so the subscription is left in place when this runs while
            // not initialized.
            if (!IsInitialized)
            {
                FSLogger.Error("VirtualScreenManager is not initialized");
                return;
            }

            using (new CheckTime("MSprofile VirtualScreen " + status + " Completed"))
            {
                switch (status)
                {
                    // PreCondition ends the wind shown on the NotReady path.
                    case Status.PreCondition:
                        EffectorManagerHandler management = new EffectorManagerHandler();
                        management.HideAnimation();
                        break;
                    case Status.PostCondition:
                        // PostCondition shows either the rearranged-screens toast or the
                        // landscape-only notice, never both. It then removes this handler, so each
                        // subscription handles one completed change.
                        if (isScreenCountChange && StateMachineControl.GetInstance().GetCurMVState().GetScreenType() == ScreenType.Screen3)
                        {
                            ToastPopupControl.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_MVIEW_CBSEP_SCREEN_REARRAGNED_MVIEW_3SCREENS, 3);
                            KPIManager.API.ExceptMultiview(MultiviewExceptionReason.SCREEN_REARRANGEMENT);
                        }
                        else
                        {
                            CheckLansdScapeOnly();
                        }

                        isScreenCountChange = false;
                        StateMachineControl.GetInstance().OnCompleteStatus -= OnCompleteStatusEvent;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion handler

        #region internal call function
        // check the case: DisplayRotatorOrientation: changed! ,but same layout
        internal bool CheckUpdatForSameLayout()
        {
            // True only when multiview was not auto-run, a rotator exists, and its orientation
            // differs from the one last recorded. Example: recorded Portrait, live Portrait180
            // gives true.
            if (!isAutoRunState && displayRotator != null && prevDisplayRotatorOrientation != displayRotator.Orientation)
            {
                FSLogger.Error(string.Format("prevDisplayRotatorOrientation :[{0}], displayRotator.Orientation :[{1}]", prevDisplayRotatorOrientation, displayRotator.Orientation));
                return true;
            }
            return false;
        }
        #endregion internal call function
        #region check other rotator status
        private void OnChangeRootLayoutToPortrait(object sender, win.ResizedEventArgs e)
        {
            FSLogger.Error(string.Format("OnChangeRootLayoutToPortrait IsInitialized:[{0}] {1}/{2}", IsInitialized, e.WindowSize.Width, e.WindowSize.Height));

            // The state is stored even before Initialize, so GetRotationState and later checks see
            // the newest orientation.
            currentRotationState = RotationState.Portrait;
            if (!IsInitialized)
            {
                return;
            }
            // OnRotation is called when the rotator is NotReady or absent, or when it is active
            // but OnRotation has not run yet for this rotation. RotateAbnormalState forces the
            // call in every case.
            if ((!IsDiplayRotatorStatusNotReady() && isProcessDeviceRotation) == false || RotateAbnormalState)
            {
                this.OnRotation();
            }
        }

        /// <summary>
        /// Counts viewer sub-apps on the open screens. In control mode it uses the state that
        /// control mode returns to. Example: three screens, two with viewer apps, gives true; three
        /// viewer apps gives false.
        /// </summary>
        private bool IsMultiHDMI()
        {
            int hdmiCount = 0;

            MVState curState = StateMachineControl.GetInstance().GetCurMVState();
            if (curState.IsControlMode())
            {
                curState = StateMachineControl.GetInstance().ReturnStateFromControl;
            }

            for (MVScreenPosition index = MVScreenPosition.SCREEN1; (int)index <= curState.GetScreenCount(); index++)
            {
                string appId = ScreenListManager.GetInstance().GetTopAppInfo(index).CurTopApp.AppID;
                if (MVConfig.TvViewerSubAppList.Contains(appId))
                {
                    hdmiCount++;
                }
            }

            FSLogger.Error(string.Format("hdmiCount : {0}", hdmiCount));
            return (hdmiCount == 2);
        }


        private void OnChangeRootLayoutToLandscape(object sender, win.ResizedEventArgs e)
        {
            FSLogger.Error(string.Format("OnChangeRootLayoutToLandscape IsInitialized:[{0}] {1}/{2}",IsInitialized,e.WindowSize.Width,e.WindowSize.Height));

            // Mirrors the portrait handler with Landscape as the stored state.
            currentRotationState = RotationState.Landscape;
            if (!IsInitialized)
            {
                return;
            }
            if ((!IsDiplayRotatorStatusNotReady() && isProcessDeviceRotation) == false || RotateAbnormalState)
            {
                this.OnRotation();
            }
        }

        /// <summary>
        /// Runs when the wind animation is removed. It shows the same toast as the PostCondition
        /// case, clears both flags, and removes itself so it fires once per subscription.
        /// </summary>
        private void OnRemoveWind()
        {
            FSLogger.Error("OnRemoveWind");
            if (isScreenCountChange && StateMachineControl.GetInstance().GetCurMVState().GetScreenType() == ScreenType.Screen3)
            {
                ToastPopupControl.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_MVIEW_CBSEP_SCREEN_REARRAGNED_MVIEW_3SCREENS, 3);
                KPIManager.API.ExceptMultiview(MultiviewExceptionReason.SCREEN_REARRANGEMENT);
            }
            else
            {
                CheckLansdScapeOnly();
            }

            isScreenCountChange = false;
            isShowWindByRotation = false;
            EffectorManager.GetInstance().OnRemoveWind -= this.OnRemoveWind;
        }

        /// <summary>
        /// False when no rotator exists, so devices using the sensor count as ready here.
        /// </summary>
        private bool IsDiplayRotatorStatusNotReady()
        {
            return displayRotator != null && displayRotator.Status == DisplayRotatorStatus.NotReady;
        }

        /// <summary>
        /// The timer is created once and reused. Stop then Start restarts the interval, and the
        /// count resets for each new rotation.
        /// </summary>
        private void StartWindowRotatingCheckTimer()
        {
            FSLogger.Error("StartWindowRotatingCheckTimer");
            if (windowRotatingCheckTimer == null)
            {
                windowRotatingCheckTimer = new NUI.Timer(WINDOW_ROTATING_CHECK_TIME);
                windowRotatingCheckTimer.Tick += WindowRotatingCheckTimer;
            }
            currentWindowRotatingCheckCount = 0;
            windowRotatingCheckTimer.Stop();
            windowRotatingCheckTimer.Start();
        }

        /// <summary>
        /// Returning true keeps the timer running and returning false stops it. The effector is
        /// hidden exactly when it stops.
        /// </summary>
        private bool WindowRotatingCheckTimer(object source, NUI.Timer.TickEventArgs e)
        {
            FSLogger.Error(string.Format("WindowRotatingCheckTimer IsWindowRotating : {0} count : {1}"
                                        , win.Instance.IsWindowRotating(), currentWindowRotatingCheckCount));
            if (!win.Instance.IsWindowRotating() || currentWindowRotatingCheckCount == MAX_WINDOW_ROTATING_CHECK_COUNT)
            {
                HideScreenEffector();
                return false;
            }
            else
            {
                ++currentWindowRotatingCheckCount;
                return true;
            }
        }

        /// <summary>
        /// Hiding the effector is followed by a launch attempt, which also drops any launch data
        /// that cannot be used.
        /// </summary>
        private void HideScreenEffector()
        {
            FSLogger.Error(string.Format("HideScreenEffector CurStatus :{0}", StateMachineControl.GetInstance().GetCurStatus()));
            EffectorManagerHandler management = new EffectorManagerHandler();
            management.HideAnimation();

            CheckLaunchMultiview();
        }

        /// <summary>
        /// Only in portrait with apps waiting in the landscape-only list. It shows one toast naming
        /// them and then clears the list, so the same apps are not announced again.
        /// </summary>
        private void CheckLansdScapeOnly()
        {
            FSLogger.Error("CheckLansdScapeOnly");
            if (currentRotationState != RotationState.Portrait
                || VirtualScreenContext.GetInstance().GetLandScapeOnlyListCount() == 0)
            {
                return;
            }

            string availableApps = string.Empty;

            foreach (KeyValuePair<string, MVScreenPosition> landScapeAppInfo in VirtualScreenContext.GetInstance().GetLandScapeOnlyList().OrEmptyIfNull())
            {
                // The separator goes in front of the second and later names only. Example: keys A
                // and B give "A, B", and a single key A gives "A" with the singular message.
                if (!string.IsNullOrEmpty(availableApps) && VirtualScreenContext.GetInstance().GetLandScapeOnlyListCount() != 1)
                {
                    availableApps += ", ";
                }

                availableApps += landScapeAppInfo.Key;
            }

            string displayText = string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CCJUL_CLOSED_THE_APP, availableApps);
            if (VirtualScreenContext.GetInstance().GetLandScapeOnlyListCount() == 1)
            {
                displayText = displayText + " " + TextResource.TextResource.Resources.TV_SID_SERO_CAMAY_ENJOY_APP_LANDSCAPE_MODE;
            }
            else
            {
                displayText = displayText + " " + TextResource.TextResource.Resources.TV_SID_MVIEW_CCJUL_ENJOY_APPS_LANDSCAPE_MODE;
            }

            ToastPopupControl.GetInstance().ShowToastPopup(displayText, 3);
            VirtualScreenContext.GetInstance().ClearLandScapeOnlyList();
        }
        #endregion end of rotation check

        #region displayRotator  check rotation status
        private void Sensor_DataUpdated(object sender, AutoRotationSensorDataUpdatedEventArgs e)
        {
            FSLogger.Error(string.Format("{0} {1} {2} {3}", e.Accuracy.ToString(), e.Rotation.ToString(), currentRotationState, CurrentStateSensorAPI));
            // Before Initialize the update is only logged; PreInitialize already read the starting
            // state.
            if (IsInitialized)
            {
                currentRotationState = CurrentStateSensorAPI;
                OnRotation();
            }
        }

        /// <summary>
        /// No sensor gives Landscape. Degree_0 and Degree_180 give Landscape; every other reading
        /// gives Portrait.
        /// </summary>
        private RotationState CurrentStateSensorAPI
        {
            get
            {
                if (sensor == null)
                {
                    FSLogger.Error("sensor null");
                    return RotationState.Landscape;
                }

                AutoRotationState status = sensor.Rotation;
                FSLogger.Error(string.Format("status {0}", status));

                if (status == AutoRotationState.Degree_0 || status == AutoRotationState.Degree_180)
                {
                    //Device Landscape - Changed Portrait
                    return RotationState.Landscape;
                }
                //Device Portrait - Changed Landscape
                return RotationState.Portrait;
            }
        }

        //check rotating state
        public bool CheckRotatingState()
        {
            // True when the status is Fail or its numeric value is above zero; false with no
            // rotator.
            if (displayRotator != null && (displayRotator.Status == DisplayRotatorStatus.Fail || displayRotator.Status > 0))
            {
                return true;
            }
            return false;
        }

        //Check StartRotationState before Device Rotation.
        public RotationState CheckDeviceRotateStart()
        {
            // Invalid unless a rotation's processing stage or an auto-run launch has recorded a
            // state that has not yet been reset.
            return startRotationState;
        }
        #endregion displayRotator  check rotation status

        #region
        /// <summary>
        /// With a rotator, the orientation is read unless RotatingState and RotateAbnormalState are
        /// both true; an Unknown orientation or that case returns the stored state. With only the
        /// sensor, 90 and 270 give Portrait and 0 and 180 give Landscape. With neither, the result
        /// is Invalid.
        /// </summary>
        public RotationState GetRotationState()
        {
            /// Multiview not launched, Or when rotating, MS View was launched after the rotation
            ///  -> Need to get FTV Rotation status
            if (displayRotator != null)
            {
                if (!RotatingState || !RotateAbnormalState)
                {
                    FSLogger.Error(string.Format("displayRotator.Status: {0}",displayRotator.Status));
                    FSLogger.Error(string.Format("displayRotator.Orientation: {0}", displayRotator.Orientation));

                    if (displayRotator.Orientation == DisplayRotatorOrientation.Landscape || displayRotator.Orientation == DisplayRotatorOrientation.Landscape180)
                    {
                        return RotationState.Landscape;
                    }
                    else if (displayRotator.Orientation == DisplayRotatorOrientation.Portrait || displayRotator.Orientation == DisplayRotatorOrientation.Portrait180)
                    {
                        return RotationState.Portrait;
                    }
                }
                FSLogger.Error(string.Format("currentRotationState: {0}", currentRotationState));
                return currentRotationState;
            }
            else
            {
                if (sensor != null)
                {
                    FSLogger.Error(string.Format("sensor.Rotation: {0}", sensor.Rotation));
                    if (sensor.Rotation == AutoRotationState.Degree_90 || sensor.Rotation == AutoRotationState.Degree_270)
                    {
                        return RotationState.Portrait;
                    }
                    else if (sensor.Rotation == AutoRotationState.Degree_0 || sensor.Rotation == AutoRotationState.Degree_180)
                    {
                        return RotationState.Landscape;
                    }
                }
                return RotationState.Invalid;
            }
        }
        #region private call function

        private void CheckLaunchMultiview()
        {
            FSLogger.Error("CheckLaunchMultiview");
            // Launches only with pending data in portrait. The data is copied into a dictionary
            // for the launcher. In every case the pending data is cleared at the end, so a request
            // made in landscape is dropped, not kept.
            if (extraData != null && GetRotationState() == RotationState.Portrait)
            {
                Dictionary<string, string> temp_ExtraData = new Dictionary<string, string>();
                foreach (string key in extraData.GetKeys())
                {
                    extraData.TryGet(key, out string value);
                    FSLogger.Error("Key " + key + "  Value: " + value);
                    temp_ExtraData.Add(key, value);
                }
                AppLauncher.GetInstance().LaunchMultiview(temp_ExtraData);

                // Actual state are changed after launching multiview successed by autorun.
                startRotationState = currentRotationState;
                isAutoRunState = true;
                BoosterTimer.Start("CheckLaunchMultiview");
            }
            extraData = null;
        }

        /// <summary>
        /// Reached before Initialize while the rotator turns to portrait. It launches with fixed
        /// extras only on a game screen monitor when the viewer is fullscreen, the executable
        /// checks pass and the first-time auto-run flag is set. Otherwise it asks the visual
        /// controller app, if supported, to stop its screen effector.
        /// </summary>
        private void CheckLaunchMultiviewWhenRotatingManaually()
        {
            string fullScreenAppID = Vconf.GetString("memory/appfw/current_fullscreen_appid");
            FSLogger.Error("fullScreenAppID : " + fullScreenAppID);
            if (CommonConfig.IsGameScreenMonitor
                && fullScreenAppID == "org.tizen.tv-viewer"
                && CheckMultiViewExecutable()
                && CheckAutoRunforfirsttime())
            {
                FSLogger.Error("Launche MultiView");
                Dictionary<string, string> temp_ExtraData = new Dictionary<string, string>();
                temp_ExtraData.Add("__K_EX_FULLSCREEN_APP", "org.tizen.tv-viewer");
                temp_ExtraData.Add("__K_EX_ROTATING_TO", "portrait");
                AppLauncher.GetInstance().LaunchMultiview(temp_ExtraData);
                extraData = null;
                isAutoRunState = true;
            }
            else
            {
                if (CommonConfig.IsVisualControllerSupport)
                {
                    Dictionary<string, string> vcExtraData = new Dictionary<string, string>();
                    vcExtraData.Add("ScreenEffector", "stop");
                    AppLauncher.GetInstance().LaunchApp("com.quavilor.tv.visualcontroller", AppLauncher.LaunchType.Normal, vcExtraData);
                }
                FSLogger.Error("Launch Failed");
            }
        }

        /// <summary>
        /// True for TV, TVPLUS or a source with set-top-box activity info, and the current program
        /// title is stored for the launch. On a game screen monitor a PC or console source also
        /// passes, with an empty title. A failed source read gives false.
        /// </summary>
        private bool CheckCurrentSource()
        {
            CurrentSourceInfo currentSource = new CurrentSourceInfo();
            ExtSourceInfoHandler sourceMonitor = new ExtSourceInfoHandler("org.tizen.tv-viewer");
            bool ret = sourceMonitor.GetCurrentSourceInfo(out currentSource);
            if (ret == false)
            {
                return false;
            }

            if ((currentSource.Type == "TV")
                || (currentSource.Type == "TVPLUS")
                || GetSTBSourceInfo(currentSource.Type))
            {
                AppLauncher.GetInstance().SetCurrentTVProgromTitle(GetCurrentTVProgromTitle());
                return true;
            }
            else if (CommonConfig.IsGameScreenMonitor && sourceMonitor.IsPCorConsole(currentSource.Type))
            {
                AppLauncher.GetInstance().SetCurrentTVProgromTitle(string.Empty);
                return true;
            }

            return false;
         }

        /// <summary>
        /// Get current program Title (STB source is not here)
        /// </summary>
        /// <returns></returns>
        public string GetCurrentTVProgromTitle()
        {
            FSLogger.Error("SetCurrentTVProgromTitle");
            string currentTVProgromTitle = string.Empty;

            HCProgramAPI hcApi = new HCProgramAPI();
            try
            {
                // Uses the analog profile's current service. The service id is converted to ulong
                // through its string form. Any exception is logged and an empty title is returned.
                using (ServiceData serviceData = TVServiceManager.GetInstance().GetCurrentServiceData(Profile.Analog))
                {
                    if (serviceData != null)
                    {
                        //Parse ServiceId
                        ulong tempServiceId = ulong.Parse(serviceData.GetServiceId().ToString(), NumberStyles.Any, CultureInfo.InvariantCulture);

                        // call the APIs that can call the title
                        (bool, IHCProgram) result = hcApi.GetPresentProgram(tempServiceId);
                        FSLogger.Error(result.Item2.Title() + "");
                        currentTVProgromTitle = result.Item2.Title();
                    }
                    else
                    {
                        FSLogger.Error("serviceData is null");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Could not get service title: " + e.Message);
            }

            return currentTVProgromTitle;
        }

        private bool GetSTBSourceInfo(string source)
        {
            try
            {
                // A source name that is not a member of Source throws and gives false; a source
                // with no set-top-box activity info also gives false.
                Source targetSource = (Source)Enum.Parse(typeof(Source), source.ToString());
                ActivityInfoUnit stbActivityInfo = null;
                Mbr.GetActivityInfoBySourceForStb(Convert.ToInt32(targetSource), out stbActivityInfo);
                if (stbActivityInfo == null)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private bool CheckSocialAppRunning()
        {
            using (new CheckTime("CheckSocialAppRunning"))
            {
                try
                {
                    // True only if the social chat app is in the foreground; any exception gives
                    // false.
                    using (ApplicationRunningContext context = new ApplicationRunningContext("com.quavilor.tv.social-chat-app"))
                    {
                        FSLogger.Error(string.Format("context state = {0}.", context.State));
                        return context.State == ApplicationRunningContext.AppState.Foreground;
                    }
                }
                catch (Exception)
                {
                     FSLogger.Error("com.quavilor.tv.social-chat-app is not running");
                 }
                 return false;
             }
         }

        /// <summary>
        /// Keeps the data only if the executable checks pass. It launches at once only in the
        /// first-run window with the rotator Ready and already portrait; otherwise a later rotator
        /// update uses the stored data.
        /// </summary>
        public void SetLaunchMultiview(AppControl.ExtraDataCollection extraData)
        {
            FSLogger.Error("SetLaunchMultiview");
            if (CheckMultiViewExecutable())
            {
                this.extraData = extraData;
                if (IsInitialized == false && isFirstRun
                    && displayRotator != null
                    && displayRotator.Status == DisplayRotatorStatus.Ready
                    && GetRotationState() == RotationState.Portrait)
                {
                    CheckLaunchMultiview();
                }
            }
        }

        /// <summary>
        /// Checks run in order and the first failure decides: preview launch, shop mode, network or
        /// disclaimer, portrait after first run, then source and social app.
        /// </summary>
        private bool CheckMultiViewExecutable()
        {
            if (isPreviewLaunchState)
            {
                FSLogger.Error("Multiview will be executed as Preview.");
                return false;
            }
            else if (IsShopMode())
            {
                FSLogger.Error("Shop Mode is currently set.");
                return false;
            }
            else if (!FSNetworkUtil.FlagNetworkConnected() || !Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                FSLogger.Error("disclaimer is not agreed. ");
                return false;
            }
            else if (displayRotator != null && (displayRotator.Orientation == DisplayRotatorOrientation.Portrait || displayRotator.Orientation == DisplayRotatorOrientation.Portrait180) && (!isFirstRun))
            {
                FSLogger.Error("Current rotate state is Portrait.");
                return false;
            }
            else if (CheckCurrentSource() && CheckSocialAppRunning() == false)
            {
                FSLogger.Error("Scheduling multi-view execution by AutoRun");
                return true;
            }

            return false;
        }

        public bool IsAutoRunState()
        {
            return isAutoRunState;
        }

        private bool IsShopMode()
        {
            Vconf.GetInt(VconfKeyShopMode, out int shopMode);
            FSLogger.Error(string.Format("{0}:[{1}]", VconfKeyShopMode, shopMode));

            // not user mode(normal) is shopmode or guidemode
            if (shopMode != 0)
            {
                return true;
            }

            return false;
        }
        #endregion private call function
        #region public call function
        public bool IsAutoRotaionEnabled()
        {
            // Relies on enum order: Ready and every later status count as enabled; no rotator
            // gives false.
            if (displayRotator != null && displayRotator.Status >= DisplayRotatorStatus.Ready)
            {
                return true;
            }

            return false;
        }
        #endregion public call function
       internal void SetGraphicZoomState()
        {
            isGraphicZoomState = true;
        }

        /// <summary>
        /// Only the exact string "True" marks a preview launch; any other value, null included,
        /// clears the auto-run flag instead.
        /// </summary>
        internal void SetPreviewLaunchState(string isVerticalState)
        {
            if (isVerticalState == "True")
            {
                isPreviewLaunchState = true;
            }
            else
            {
                isAutoRunState = false; // external launch of multiview is "AutoRun"
            }
        }

        internal bool CheckAutoRunforfirsttime()
        {
            // Starts from false. An exception is logged and the field is returned as it stands,
            // which then decides whether Terminate resets the stored key.
            isAutoRunforfirsttime = false;
            try
            {
                Vconf.GetBool(VconfKeyAutoRunForFirstTime, out isAutoRunforfirsttime);

                FSLogger.Error(string.Format("Get checkAutoRunforfirsttime : {0}", isAutoRunforfirsttime));
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get isAutoRunSupport Vconf err = " + e.Message);
           }
            return isAutoRunforfirsttime;
        }
        #endregion private function 
    }
}
