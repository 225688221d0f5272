/*
 * Tracks whether the screen is in landscape or portrait and raises OnChangeRotationState when that
 * state changes. Initialize picks one source: a DisplayRotator when it is supported, otherwise an
 * AutoRotationSensor, and reads the starting state through GetRotationState. Rotator events go
 * through DisplayRotator_DataUpdated, which measures how far the angle has moved from the first
 * angle of a turn and decides the new state partway through the turn. Sensor events map the
 * sensor's rotation straight to a state. Both handlers share currentRotationState and the
 * turn-tracking fields, and they notify only while the initialized flag is true; Initialize sets
 * that flag and Terminate clears it.
 */
using System;
using Tizen.Sensor;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Window;
using Tizen.TV.System.DisplayRotator;

namespace MultiViewSetupApp
{
    class AutoRotationControl : Singleton<AutoRotationControl>
    {
        /// <summary>
        /// Last decided state and the value passed to subscribers; it stays Invalid until
        /// Initialize reads a real state.
        /// </summary>
        private RotationState currentRotationState = RotationState.Invalid;
        /// <summary>
        /// State held just before a turn crossed the 47–53 degree window; Invalid means no such
        /// turn is pending.
        /// </summary>
        private RotationState startRotationState = RotationState.Invalid;
        private AutoRotationSensor sensor = null;
        private DisplayRotator displayRotator = null;
        /// <summary>
        /// Set once a turn has moved 29–33 degrees from its starting angle, cleared when the
        /// rotator leaves both the rotating and normal statuses.
        /// </summary>
        public bool RotatingState { get; private set; } = false;
        /// <summary>
        /// Set by any event with a negative status and kept until a non-normal, non-rotating event
        /// or Initialize clears it; while set, mid-turn events are ignored.
        /// </summary>
        public bool RotateAbnormalState { get; set; } = false;
        private VirtualKey virtualInputDevice;
        private bool initialized = false;

        /// <summary>
        /// Every read of the getter also logs the flag and current state.
        /// </summary>
        private bool IsInitialized
        {
            set
            {
                initialized = value;
            }

            get
            {
                FSLogger.Error(string.Format("Initialized:{0} CurrentState:{1}", initialized, currentRotationState));
                return initialized;
            }
        }

        public delegate void ChangeRotationState(RotationState CurrentStateSensorAPI);
        public event ChangeRotationState OnChangeRotationState;

        public void Initialize()
        {
            FSLogger.Error("Initialize");
            virtualInputDevice = new VirtualKey("AUTO_MODE_DEVICE");

            // Only one source is created: the sensor is considered only when the rotator is
            // unsupported, so displayRotator and sensor are never both set here.
            bool displayRotatorSupport = DisplayRotator.IsSupported;
            FSLogger.Error(string.Format("displayRotatorSupport {0}", displayRotatorSupport));

            if (displayRotatorSupport)
            { 
                displayRotator = new DisplayRotator();
                displayRotator.DataUpdated += DisplayRotator_DataUpdated;
                FSLogger.Error(string.Format("displayRotator.Orientation: {0}", displayRotator.Status));
            } 
            else
            {
                bool sensorSupport = AutoRotationSensor.IsSupported;
                FSLogger.Error(string.Format("sensorSupport {0}", sensorSupport));

                if (sensorSupport)
                {
                    sensor = new AutoRotationSensor();
                    sensor.Start();
                    sensor.DataUpdated += Sensor_DataUpdated;
                }
            }

            // Reads the state before the flags are reset, so it uses whatever RotatingState and
            // RotateAbnormalState already hold.
            currentRotationState = GetRotationState();
            initialized = true;
            RotateAbnormalState = false;
            startRotationState = RotationState.Invalid;
        }

        public void Terminate()
        {
            FSLogger.Error("Terminate");
            // Only the flag is cleared; the handlers stay attached and keep updating
            // currentRotationState, but they no longer notify.
            initialized = false;
        }

        private void OnRotation()
        {
            OnChangeRotationState?.Invoke(currentRotationState);
        }

        /// <summary>
        /// Angle captured at the first rotating event of a turn; zero also means "no baseline yet",
        /// so a reading of exactly 0 is replaced by the next event's angle.
        /// </summary>
        private int initRotateAngle = 0;

        private void DisplayRotator_DataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            FSLogger.Error($"{e.Angle} / {e.Status}");

            if ((int)e.Status <= -1)
            {
                RotateAbnormalState = true;
            }

            if (e.Orientation == DisplayRotatorOrientation.Rotating)
            {
                if (RotateAbnormalState)
                    return;

                if (initRotateAngle == 0)
                {
                    initRotateAngle = (int)e.Angle;
                }

                // Example: a baseline of 10 and an angle of 40 give a difference of 30, which sets
                // RotatingState; an angle of 60 gives 50, which decides the new state.
                int rotateAngleDiff = Math.Abs(initRotateAngle - (int)e.Angle);
                if (rotateAngleDiff > 28 && rotateAngleDiff < 34)
                {
                    FSLogger.Error($"{rotateAngleDiff}");
                    RotatingState = true;
                }
                else if (rotateAngleDiff > 46 && rotateAngleDiff < 54)
                {
                    FSLogger.Error($"{rotateAngleDiff}");
                    // Records the pre-turn state so a later abnormal end can tell whether the turn
                    // really changed anything.
                    startRotationState = currentRotationState;
                    if (e.Status == DisplayRotatorStatus.Rotated180)
                    {
                        // Angles strictly between 0 and 90 or between 180 and 270 count as one
                        // half of the circle; for Rotated180 they mean portrait, so an angle of 45
                        // yields Portrait.
                        if ((int)e.Angle > 0 && (int)e.Angle < 90 || (int)e.Angle > 180 && (int)e.Angle < 270)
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
                    else if (e.Status == DisplayRotatorStatus.Rotated90)
                    {
                        if ((int)e.Angle > 0 && (int)e.Angle < 90 || (int)e.Angle > 180 && (int)e.Angle < 270)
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
                        // Other statuses leave currentRotationState unchanged and send no
                        // notification, although startRotationState has already been recorded.
                        return;
                    }

                    if (IsInitialized)
                    {
                        OnRotation();
                    }
                }
            }
            else
            {
                // Normal status notifies only while IsInitialized, like the mid-turn path.
                if (displayRotator.Status == DisplayRotatorStatus.Normal)
                {
                    // Re-reads the state from the rotator instead of trusting the mid-turn
                    // decision.
                    currentRotationState = GetRotationState();
                    if (IsInitialized)
                    {
                        OnRotation();
                    }
                }
                else
                {
                    // Clears the baseline so the next turn captures a fresh starting angle.
                    initRotateAngle = 0;
                    RotatingState = false;
                    if (RotateAbnormalState == true)
                    {
                        FSLogger.Error($"startRotationState : {startRotationState}");
                        // Replaces the state only when a turn was recorded and the mid-turn
                        // decision differs from the start; the event's orientation then picks the
                        // state with the same mapping GetRotationState uses.
                        if (startRotationState != RotationState.Invalid && startRotationState != currentRotationState)
                        {
                            if (e.Orientation == DisplayRotatorOrientation.Rotating90 || e.Orientation == DisplayRotatorOrientation.Rotating270)
                            {
                                currentRotationState = RotationState.Landscape;
                            }
                            else if (e.Orientation == DisplayRotatorOrientation.Normal || e.Orientation == DisplayRotatorOrientation.Rotating180)
                            {
                                currentRotationState = RotationState.Portrait;
                            }
                            RotateAbnormalState = false;
                            if (IsInitialized)
                            {
                                OnRotation();
                            }
                            // Returning here skips the reset below, so startRotationState keeps
                            // the recorded value.
                            return;
                        }
                        RotateAbnormalState = false;
                    }
                    startRotationState = RotationState.Invalid;
                }                
            }
        }

        private void Sensor_DataUpdated(object sender, AutoRotationSensorDataUpdatedEventArgs e)
        {
            FSLogger.Error($"{e.Accuracy.ToString()} {e.Rotation.ToString()} {currentRotationState} {CurrentStateSensorAPI}");
            if (IsInitialized)
            {
                // Takes the state from the sensor's reading at this moment rather than from the
                // event arguments.
                currentRotationState = CurrentStateSensorAPI;
                OnRotation();
            }
        }

        private RotationState CurrentStateSensorAPI
        {
            get
            {
                if (sensor == null)
                {
                    FSLogger.Error("sensor null");
                    // Without a sensor this property reports Landscape, not Invalid.
                    return RotationState.Landscape;
                }
                else
                {
                    AutoRotationState status = sensor.Rotation;
                    FSLogger.Error($"status {status}");
                    // Degree_0 and Degree_180 map to Landscape; every other reading, including any
                    // value outside the four degree steps, maps to Portrait.
                    if (status == AutoRotationState.Degree_0 || status == AutoRotationState.Degree_180)
                        return RotationState.Landscape;
                    else
                        return RotationState.Portrait;
                }
            }
        }

        public RotationState GetRotationState()
        {
            if (displayRotator != null)
            {
                // Reads the live orientation unless both flags are set; only a turn that is
                // rotating and abnormal at the same time falls back to the cached state.
                if (!RotatingState || !RotateAbnormalState)
                {
                    FSLogger.Error($"displayRotator.Orientation: {displayRotator.Status}");
                    FSLogger.Error($"displayRotator.Orientation: {displayRotator.Orientation}");

                    if (displayRotator.Orientation == DisplayRotatorOrientation.Rotating90 || displayRotator.Orientation == DisplayRotatorOrientation.Rotating270)
                    {
                        return RotationState.Landscape;
                    }
                    else if (displayRotator.Orientation == DisplayRotatorOrientation.Normal || displayRotator.Orientation == DisplayRotatorOrientation.Rotating180)
                    {
                        return RotationState.Portrait;
                    }
                }

                FSLogger.Error($"currentRotationState: {currentRotationState}");
                // Also reached when the orientation is none of the four listed values.
                return currentRotationState;
            }
            else if (sensor != null)
            {
                FSLogger.Error($"sensor.Rotation: {sensor.Rotation}");
                if (sensor.Rotation == AutoRotationState.Degree_90 || sensor.Rotation == AutoRotationState.Degree_270)
                {
                    return RotationState.Portrait;
                }
                else if (sensor.Rotation == AutoRotationState.Degree_0 || sensor.Rotation == AutoRotationState.Degree_180)
                {
                    return RotationState.Landscape;
                }
            }

            // Returned when neither source exists or the sensor reports a value outside the four
            // degree steps.
            return RotationState.Invalid;
        }

        public void SendRotationVirtualKey()
        {
            FSLogger.Error("SendRotationVirtualKey");
            // Sends key code 569 as a click through the virtual device created in Initialize, so
            // Initialize must run first.
            virtualInputDevice.Send(569, ActionType.Click);
        }

        public bool IsAutoRotaionEnabled()
        {
            // Auto rotation counts as enabled only with a rotator whose status is zero or above;
            // sensor-only setups always report false.
            if (displayRotator != null && displayRotator.Status >= 0)
            {
                return true;
            }

            return false;
        }
    }
}
