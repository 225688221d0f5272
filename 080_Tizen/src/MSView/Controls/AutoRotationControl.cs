/*
 * Tracks the screen's rotation through one of two platform sources and reports it as Landscape or
 * Portrait. The constructor uses the display rotator when it is supported and otherwise falls back
 * to the auto-rotation sensor, so at most one of the two is ever created. Initialize attaches that
 * source's DataUpdated handler and Terminate detaches it. The rotator handler turns a stream of
 * angle updates into a start event, a mid-turn state change and a done event, keeping
 * initRotateAngle, RotatingState and IsRotatingStart between calls. The sensor handler instead
 * sets the window's preferred orientation and reports the new state directly.
 */
using System.Collections.Generic;
using System;
using Tizen.Sensor;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.DisplayRotator;

namespace MSView.Controls
{
    /// <summary>
    /// Invalid is 0, so it is the enum's default value. currentRotationState holds it until a
    /// half-turn is classified, and GetRotationState treats it as meaning that nothing has been
    /// computed yet.
    /// </summary>
    public enum RotationState
    {
        Invalid = 0,
        Landscape = 1,
        Portrait = 2
    }

    class AutoRotationControl : Singleton<AutoRotationControl>
    {
        /// <summary>
        /// The sensor is started here, but its handler is attached only by Initialize, so updates
        /// that arrive before that call are not reported. When neither source is supported, both
        /// fields stay null and the state getters fall back to Landscape.
        /// </summary>
        public AutoRotationControl()
        {
            FSLogger.Error(string.Format("PreInit"));

            bool displayRotatorSupport = DisplayRotator.IsSupported;
            FSLogger.Error(string.Format("displayRotatorSupport {0}", displayRotatorSupport));

            if (displayRotatorSupport)
            {
                displayRotator = new DisplayRotator();
            }
            else
            {
                var support = AutoRotationSensor.IsSupported;
                FSLogger.Error(string.Format("support {0}", support));
                if (support)
                {
                    sensor = new AutoRotationSensor();
                    sensor.Start();
                }
            }
        }

        #region event handler
        public delegate void ChangeRotationState(RotationState CurrentStateSensorAPI);
        /// <summary>
        /// Raised with a Landscape or Portrait value: in the middle of a rotator turn, after an
        /// abnormal rotator stop, after a normal stop while the rotator's status is Pending, and on
        /// every sensor update.
        /// </summary>
        public event ChangeRotationState OnChangeRotationState = delegate { };

        public delegate void ChangeRotationStateDone(bool rotateSuccess);
        /// <summary>
        /// Carries false for an abnormal stop, where the status is below Pending, and true for a
        /// normal stop, where the orientation is known.
        /// </summary>
        public event ChangeRotationStateDone OnChangeRotationStateDone = delegate { };

        /// <summary>
        /// Raised once per rotation, on the first rotator update that enters the start branch.
        /// IsRotatingStart blocks repeats until either stop branch resets it.
        /// </summary>
        public event StartRotation OnStartRotation = delegate { };
        public delegate void StartRotation();
        #endregion

        #region property
        /// <summary>
        /// Set once the rotator has turned more than 86 degrees from initRotateAngle. While it is
        /// true, the start branch is skipped. Either stop branch clears it.
        /// </summary>
        public bool RotatingState { get; private set; } = false;
        public bool IsRotatingStart { get; private set; } = false;
        #endregion

        #region private parameter
        RotationState currentRotationState = RotationState.Invalid;
        Tizen.Sensor.AutoRotationSensor sensor = null;
        DisplayRotator displayRotator = null;
        #endregion

        #region Public Method
        /// <summary>
        /// Creates the virtual key device if needed, then subscribes to whichever source the
        /// constructor created. Each call adds the handler again, so each call should be paired
        /// with Terminate. Exceptions are logged and not rethrown, and currentRotationState is
        /// reset to Invalid even after an exception.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Error("Initialize");
            try
            {
                if (virtualInputDevice == null) {
                    virtualInputDevice = new VirtualKey("AUTO_MODE_DEVICE");
                }
                if (sensor != null) {
                        sensor.DataUpdated += Sensor_DataUpdated;
                }
                if (displayRotator != null) {
                        displayRotator.DataUpdated += DisplayRotator_DataUpdated;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
            currentRotationState = RotationState.Invalid;
        }

        /// <summary>
        /// Only detaches the handlers. The sources and the virtual key device are left in place for
        /// a later Initialize.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Error("Terminate");
            if (sensor != null) {
                sensor.DataUpdated -= Sensor_DataUpdated;
            }
            if (displayRotator != null) {
                displayRotator.DataUpdated -= DisplayRotator_DataUpdated;
            }
        }

        // event handler
        int initRotateAngle = 0;

        /**
         * https://developer.tizen.org/ko/forums/sdk-ide/displayrotator-doesnt-work-native-4
         * status는 PENDING

        main path:
             sensor check -> rotate start event 발생(e.Angle: 0, e.Status: -1, e.Orientation:  -1 ) -> rotating... -> rotating... -> rotate stopped event 발생(e.Angle: 90, e.Status: 1, e.Orientation: 1)

        We have to consider abnormal situations
            1) sending stop commend before animation finished.
                (ex, pressing multiview button or key event during animation)

           sensor check -> rotate start event 발생(e.Angle: 0, e.Status: -1, e.Orientation:  -1 ) -> rotating... -> pressing multiview button -> rotate stopped event 발생(e.Angle: 72, e.Status: -1, e.Orientation: -1)

            2) ignored stop commend while animation
                (ex, pressing remote control while animation)

           sensor check -> rotate start event 발생(e.Angle: 0, e.Status: -1, e.Orientation:  -1 ) -> rotating... -> pressing remote control button(remote control key is ignored during animaion)... -> rotating... -> rotate stopped event 발생(e.Angle: 90, e.Status: 1, e.Orientation: 1)
            */
        private void DisplayRotator_DataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            // A start or in-progress event arrives with Orientation Invalid and a status not below
            // Pending; once RotatingState is set past 86 degrees of travel, further Invalid events
            // fall through to the stop branches below, as an abnormal stop does at any point.
            if (!RotatingState && e.Orientation == DisplayRotatorOrientation.Invalid && e.Status >= DisplayRotatorStatus.Pending) // rotate start event
            {
                // A value of 0 means there is no baseline yet. While it is 0, each update
                // overwrites it with its own Angle, so the baseline becomes the first nonzero
                // angle seen. Example: updates at 30, 80 and 120 give a baseline of 30 and travels
                // of 0, 50 and 90.
                if (initRotateAngle == 0)
                {
                    initRotateAngle = (int)e.Angle;
                }
                // The travel is an absolute difference, so turns in either direction count. A
                // travel of 50 enters the half-turn band below, and a travel of 90 sets
                // RotatingState.
                var angle = Math.Abs(initRotateAngle - (int)e.Angle);
                FSLogger.Error(string.Format("DisplayRotator_DataUpdated {0}, {1}, {2} {3}", e.Orientation, e.Status, e.Angle, angle));
                if (!IsRotatingStart)
                {
                    IsRotatingStart = true;
                    OnStartRotation();
                }

                // Only a travel strictly between 46 and 54 degrees classifies the target state, so
                // an update stream that skips this band raises no mid-turn change. Several updates
                // inside the band raise the event several times.
                if (angle > 46 && angle < 54) // rotate half
                {
                    FSLogger.Error(string.Format("{0}", angle));
                    // The result depends on both the reported status and the quadrant of the
                    // absolute Angle. With Portrait status, Angle 45 gives Portrait and Angle 135
                    // gives Landscape; Landscape status reverses both. Angles of exactly 0, 90,
                    // 180 or 270 take the else branch.
                    if (e.Status == DisplayRotatorStatus.Portrait)
                    {
                        if (((int)e.Angle > 0 && (int)e.Angle < 90) || ((int)e.Angle > 180 && (int)e.Angle < 270))
                        {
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
                        if (((int)e.Angle > 0 && (int)e.Angle < 90) || ((int)e.Angle > 180 && (int)e.Angle < 270))
                        {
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
                        // Any other status leaves the method here, which also skips the 86-degree
                        // check below for this update.
                        return;
                    }
                    // Listeners receive the currentRotationState just computed.
                    OnChangeRotationState?.Invoke(currentRotationState);
                }

                // Once RotatingState is set, an update that still reports Invalid orientation with
                // a status at or above Pending matches none of the three branches and does
                // nothing.
                if (angle > 86)
                {
                    RotatingState = true;
                }
            }
            else if (e.Status < DisplayRotatorStatus.Pending) // rotate stop abnormal
            {
                FSLogger.Error(string.Format("DisplayRotator_DataUpdated : rotate stop with abnormal situation {0}, {1}, {2}",
                    e.Orientation, e.Status, e.Angle));
                // Resets the baseline and both flags so the next rotation starts fresh, then
                // reports failure and the orientation the rotator gives now.
                initRotateAngle = 0;
                RotatingState = false;
                IsRotatingStart = false;
                OnChangeRotationStateDone?.Invoke(false);
                OnChangeRotationState?.Invoke(CurrentStateSensorAPI);
            }
            else if (e.Orientation != DisplayRotatorOrientation.Invalid) // rotate stop
            {
                FSLogger.Error(string.Format("DisplayRotator_DataUpdated rotate success {0}, {1}, {2}",
                    e.Orientation, e.Status, e.Angle));
                // display rotator의 경우, relaunch하지 않는다. rotate 중 재생 화면 틀어짐이 없도록 변경
                if (displayRotator.Status == DisplayRotatorStatus.Pending)
                {
                    // The state is sent again here only when the rotator's own current status, not
                    // the event's status, is Pending.
                    OnChangeRotationState?.Invoke(CurrentStateSensorAPI);
                }

                // This is the same reset as in the abnormal stop, but it reports success. It runs
                // after the state notification, so listeners receive the final state before the
                // done event.
                initRotateAngle = 0;
                RotatingState = false;
                IsRotatingStart = false;
                OnChangeRotationStateDone?.Invoke(true);
            }
        }


        private void Sensor_DataUpdated(object sender, AutoRotationSensorDataUpdatedEventArgs e)
        {
            FSLogger.Error(string.Format("{0} {1} {2} {3}", e.Accuracy, e.Rotation, currentRotationState, CurrentStateSensorAPI));

            #region NUI Window Rotation
            // The event's own Rotation is only logged. The decision reads sensor.Rotation again
            // through CurrentStateSensorAPI, which returns only Landscape or Portrait, so one of
            // the two window calls always runs.
            if (this.CurrentStateSensorAPI == RotationState.Portrait)
            {
                Tizen.NUI.Window.Instance.SetPreferredOrientation(Tizen.NUI.Window.WindowOrientation.Portrait);
            }
            else if (this.CurrentStateSensorAPI == RotationState.Landscape)
            {
                Tizen.NUI.Window.Instance.SetPreferredOrientation(Tizen.NUI.Window.WindowOrientation.Landscape);
            }
            #endregion

            // Listeners are notified only after the window's preferred orientation has been set.
            OnChangeRotationState?.Invoke(CurrentStateSensorAPI);
        }

        /// <summary>
        /// Returns only Landscape or Portrait. The rotator takes precedence when present, and with
        /// no source the result defaults to Landscape. With the sensor, 0 and 180 degrees map to
        /// Landscape and every other rotation value maps to Portrait.
        /// </summary>
        private RotationState CurrentStateSensorAPI {
            get {
                if (displayRotator != null)
                {
                    return GetRotationStateByOrientation(this.displayRotator.Orientation);
                }
                else if (sensor == null)
                {
                    FSLogger.Error("sensor null");
                    return RotationState.Landscape;
                }
                else
                {
                    var rotationValue = sensor.Rotation;
                    FSLogger.Error(string.Format("status {0}", rotationValue));
                    if (rotationValue == AutoRotationState.Degree_0 || rotationValue == AutoRotationState.Degree_180)
                    {
                        return RotationState.Landscape;
                    }
                    else
                    {
                        return RotationState.Portrait;
                    }
                }
            }
        }


        /// <summary>
        /// RotationLeft and RotationRight map to Landscape, and every other orientation, Invalid
        /// included, maps to Portrait. displayRotator must be non-null.
        /// </summary>
        private RotationState GetRotationStateByOrientation(DisplayRotatorOrientation orientation)
        {
            if (this.displayRotator.Orientation == DisplayRotatorOrientation.RotationLeft || this.displayRotator.Orientation == DisplayRotatorOrientation.RotationRight)
            {
                return RotationState.Landscape;
            }
            else
            {
                return RotationState.Portrait;
            }
        }

        #region VirtualKeyDevice
        VirtualKey virtualInputDevice = null;

        /// <summary>
        /// Launches the multiview app first, then sends one Pressed event with key code 569 through
        /// the virtual device, creating the device if Initialize has not. A failed launch is logged
        /// inside LaunchMultiview and does not stop the key from being sent.
        /// </summary>
        public void SendRotationVirtualKey(bool isVerticalState)
        {
            FSLogger.Error("SendRotationVirtualKey");

            LaunchMultiview(isVerticalState);
            if (virtualInputDevice == null)
            {
              virtualInputDevice = new VirtualKey("AUTO_MODE_DEVICE");
            }
            virtualInputDevice.Send(569, ActionType.Pressed);
        }

        #endregion

        #endregion

        #region auto rotation by displayrotator
        /// <summary>
        /// True only when a rotator exists and its status is above Pending. With the sensor
        /// fallback, or with no source at all, the result is always false.
        /// </summary>
        public bool IsAutoRotaionEnabled()
        {
            if (displayRotator != null)
            {
                if (displayRotator.Status <= DisplayRotatorStatus.Pending)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the rotator reports Rotating or any status at or above Landscape. False when
        /// there is no rotator.
        /// </summary>
        public bool CheckRotatingState()
        {
            if (displayRotator != null)
            {
                if (displayRotator.Status == DisplayRotatorStatus.Rotating || displayRotator.Status >= DisplayRotatorStatus.Landscape)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            return false;
        }

        #endregion

        #region option. current rotation
        // This method should not be invoked
        public RotationState GetRotationState()
        {
            // On the sensor path, 90 and 270 degrees map to Portrait and 0 and 180 map to
            // Landscape. Any other sensor value falls through to the rotator check, which then
            // returns Landscape, because the constructor never creates both sources.
            if(sensor != null){
                FSLogger.Error(string.Format("sensor.Rotation: {0}", sensor.Rotation));

                if (sensor.Rotation == AutoRotationState.Degree_90 || sensor.Rotation == AutoRotationState.Degree_270){
                    return RotationState.Portrait;
                }
                if (sensor.Rotation == AutoRotationState.Degree_0 || sensor.Rotation == AutoRotationState.Degree_180){
                    return RotationState.Landscape;
                }
            }
            if (displayRotator != null) {
                // Before any half-turn has been classified, the rotator's orientation is read
                // directly. RotationLeft or RotationRight give Landscape, Landscape or
                // LandscapeInverse give Portrait, and any other orientation falls through and
                // returns Invalid.
                if (currentRotationState == RotationState.Invalid) // load preference configuration
                {
                    FSLogger.Error(string.Format("displayRotator.Orientation: {0}", displayRotator.Status));
                    FSLogger.Error(string.Format("displayRotator.Orientation: {0}", displayRotator.Orientation));
                    if (displayRotator.Orientation == DisplayRotatorOrientation.RotationLeft || displayRotator.Orientation == DisplayRotatorOrientation.RotationRight)
                    {
                        return RotationState.Landscape;
                    }
                    else if (displayRotator.Orientation == DisplayRotatorOrientation.Landscape || displayRotator.Orientation == DisplayRotatorOrientation.LandscapeInverse)
                    {
                        return RotationState.Portrait;
                    }
                }
                FSLogger.Error(string.Format("currentRotationState: {0}", currentRotationState));
                // Otherwise the value from the last mid-turn classification is returned.
                return currentRotationState;
            }
            else {
                return RotationState.Landscape;
            }
        }
        #endregion

        /// <summary>
        /// Force to start multiview-app after rotating
        /// because multiview is not launched at all in case multiview's backgournad exists
        /// </summary>
        /// <param name="isVerticalState">Force to set multiview to Vertical state</param>
        void LaunchMultiview(bool isVerticalState)
        {
            FSLogger.Error(string.Format("[MVP] LaunchMultiview :  {0}", isVerticalState));
            Dictionary<string, string> launchParameters = new Dictionary<string, string>();
            // bool.ToString produces "True" or "False" for the VerticalState parameter.
            launchParameters.Add("VerticalState", isVerticalState.ToString());
            launchParameters.Add("__K_EX_FORCE_BOOST", "enable"); // feat bg-launch-speed-up. CoBA image app dev guide-5.2.2 참고

            // Launch errors are logged and swallowed, so callers get no signal that the launch
            // failed.
            try
            {
            AppLauncher.LaunchApp("com.quavilor.tv.multiscreen", launchParameters);
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Fail to launch Multiscren. Error : " + e.Message);
            }
        }
    }
}
