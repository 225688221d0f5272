/*
 * Tracks whether the display is landscape or portrait. Initialize picks one source in order: the
 * DisplayRotator if the device supports it, else the AutoRotationSensor, else on an LFD device a
 * vconf on-screen-menu orientation key. The rotator and sensor readings go through
 * SyncCurrentRotationStatus, and the vconf value goes through CheckDisplayRotateMenuStatus. Both
 * lead into NotifyRotationStatus, which records the previous status and raises
 * OnRotationStautsChange only when the status actually changes. Initialize must run before
 * IsLandscape, because the support flags stay false until then.
 */
using System;
using System.Linq;
using static EzcalApp.Configs.Enums;
using EzcalApp.Configs;
using static EzcalApp.Configs.Enums;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using Tizen.TV.System.DisplayRotator;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.Sensor;
using Tizen.Applications;

namespace EzcalApp.Service.Rotator
{

    /// <summary>
    /// Manager to detect and notify Display rotate status
    /// </summary>
    internal class RotatorManager:Singleton<RotatorManager>
    {
        /// <summary>
        /// Handlers get the status before the change and the status after it.
        /// </summary>
        public delegate void RotationStatusHandler(ROTATION_STATUS from, ROTATION_STATUS to);
        /// <summary>
        /// Raised only from NotifyRotationStatus, and only when the new status differs from
        /// CurrentRotationStatus.
        /// </summary>
        public event RotationStatusHandler OnRotationStautsChange;

        /// <summary>
        /// Field for checking onscreen display menu is backup device
        /// </summary>
        private bool IsUsingDisplayRotatorMenu = false;
        /// <summary>
        /// Field for checking target support Display Rotator
        /// </summary>
        public bool IsRotatorSupport = false;
        /// <summary>
        /// Field for checking target support Auto Rotator
        /// </summary>
        public bool IsSensorSupport = false;
        /// <summary>
        /// Rotator custom API instance
        /// </summary>
        /// 
        private DisplayRotator rotator = null;

        /// <summary>
        /// Status update handler of Display Rotator
        /// </summary>
        private EventHandler<DisplayRotatorDataUpdatedEventArgs> rotatorListener = null;

        /// <summary>
        /// Autorotate sensor custom API instance
        /// </summary>
        private AutoRotationSensor sensor = null;

        /// <summary>
        /// Status update handler of Autorotate sensor
        /// </summary>
        private EventHandler<AutoRotationSensorDataUpdatedEventArgs> sensorListener = null;

        /// <summary>
        /// Cached rotator orientation. SyncCurrentRotationStatus reads rotator.Orientation again
        /// and does not rely on this value.
        /// </summary>
        private DisplayRotatorOrientation rotatorOrientation = DisplayRotatorOrientation.Orientation90;
        private DisplayRotatorStatus rotatorStatus;

        private SensorDataAccuracy sensorAccuracy = SensorDataAccuracy.Undefined;
        /// <summary>
        /// Public and refreshed from sensor.Rotation on every sync when the sensor path is active.
        /// </summary>
        public AutoRotationState RotationDegree = AutoRotationState.Degree_0;
        /// <summary>
        /// Set only in NotifyRotationStatus. It keeps the status that was current just before the
        /// latest real change.
        /// </summary>
        public ROTATION_STATUS PreRotationStatus { get; private set; }

        public ROTATION_STATUS CurrentRotationStatus { get; private set; }

        public RotatorManager():base()
        {
            FSLogger.Error("RotatorManager created",".ctor");
        }

        /// <summary>
        /// Initialize Device Rotate
        /// </summary>
        public void Initialize()
        {
            FSLogger.Error("Initialize");
            IsRotatorSupport = DisplayRotator.IsSupported;
            // Starting from INVALID means the first valid rotator or sensor reading counts as a
            // change and fires the event from INVALID.
            CurrentRotationStatus = ROTATION_STATUS.INVALID;

            FSLogger.Error($"DisplayRotator IsRotatorSupport: {IsRotatorSupport}");

            //Logic for when device supports DisplayRotate
            if (IsRotatorSupport)
            {
                // Only the rotator path is set up here. The sensor is not probed on this path, so
                // IsSensorSupport stays false.
                rotator = new DisplayRotator();
                rotatorStatus = rotator.Status;
                rotatorOrientation = rotator.Orientation;
            }
            else
            {//Logic for when device does not support DisplayRotate
                IsSensorSupport = AutoRotationSensor.IsSupported;
                FSLogger.Error($"sensorSupport {IsSensorSupport}");

                if (IsSensorSupport)
                {//Logic for when device supports auto rotate sensor
                    sensor = new AutoRotationSensor();
                    // The sensor is started before its Accuracy and Rotation are first read.
                    sensor.Start();
                    sensorAccuracy = sensor.Accuracy;
                    RotationDegree = sensor.Rotation;
                }
                else if(Singleton<BasicInfoManager>.GetInstance().IsLFD())
                {//Logic for Backup device that does not support any on both features
                    IsUsingDisplayRotatorMenu = true;
                    // No user data is passed, because the callback is an instance method that
                    // reaches the manager's state directly.
                    Vconf.NotifyKeyChanged("db/menu/onscreendisplay/display_orientation/onscreen_menu_orientation", OnLfdDisplayOrientationChange, IntPtr.Zero);
                }
            }

            // The current state is read before the listeners are attached, so a fresh status is
            // set even if no update event ever comes.
            SyncCurrentRotationStatus();
            AddListener();
        }

        /// <summary>
        /// Ignores the changed node and reads the key again through CheckDisplayRotateMenuStatus.
        /// </summary>
        private void OnLfdDisplayOrientationChange(IntPtr node, IntPtr userData)
        {
            FSLogger.Error($"OnLfdDisplayOrientationChange.");
            if (IsUsingDisplayRotatorMenu)
            {
                CheckDisplayRotateMenuStatus();
            }
        }

        /// <summary>
        /// Add listener for receive Rotator
        /// </summary>
        private void AddListener()
        {
            FSLogger.Error("AddListener");
            if (IsRotatorSupport)
            {
                if (rotator != null)
                {
                    // Stores the event's status and orientation, then runs a full sync. The sync
                    // takes the orientation from rotator.Orientation, not from e.Orientation.
                    rotatorListener = (object sender, DisplayRotatorDataUpdatedEventArgs e) =>
                    {
                        rotatorStatus = e.Status;
                        rotatorOrientation = e.Orientation;
                        SyncCurrentRotationStatus();
                        FSLogger.Error($"[DisplayRotator] Status: {e.Status}, Orientation: {e.Orientation}, Angle: {e.Angle}");
                        FSLogger.Error("CurrentRotationStatus: " + CurrentRotationStatus);
                    };
                    // The delegate is kept in rotatorListener so that RemoveListener can
                    // unsubscribe this exact instance.
                    rotator.DataUpdated += rotatorListener;
                }
            }

            if (IsSensorSupport)
            {
                if (sensor != null)
                {
                    // Same pattern as the rotator handler. The sync reads sensor.Rotation again,
                    // so e.Rotation is overwritten straight away.
                    sensorListener = (object sender, AutoRotationSensorDataUpdatedEventArgs e) =>
                    {
                        sensorAccuracy = e.Accuracy;
                        RotationDegree = e.Rotation;
                        SyncCurrentRotationStatus();
                        FSLogger.Error("[AutoRotationSensor] Accuracy: " + e.Accuracy + ", Rotation: " + e.Rotation);
                        FSLogger.Error("CurrentRotationStatus: " + CurrentRotationStatus);
                    };
                    sensor.DataUpdated += sensorListener;
                }
            }
        }

        /// <summary>
        /// Remove Display Rotate listener
        /// </summary>
        private void RemoveListener()
        {
            FSLogger.Error("RemoveListener");
            // Each listener is set to null once removed, so a second call skips the unsubscribe.
            if (rotator != null && rotatorListener != null)
            {
                rotator.DataUpdated -= rotatorListener;
                rotatorListener = null;
            }

            if (sensor != null && sensorListener != null)
            {
                sensor.DataUpdated -= sensorListener;
                sensorListener = null;
            }
        }
        /// <summary>
        /// Method for check row display type for onscreen display menu.
        /// </summary>
        private void CheckDisplayRotateMenuStatus()
        {
            // Guards against use on devices that are not on the menu-key path.
            if (IsUsingDisplayRotatorMenu == false)
            {
                // do not process
                return;
            }

            int rotateStatus = 0;
            // If the read fails, result is false and the status below falls through to LANDSCAPE.
            var result = VconfHelper.GetVconfInt("db/menu/onscreendisplay/display_orientation/onscreen_menu_orientation", out rotateStatus);

            FSLogger.Error($"VCONF_KEY_DISPLAY_ORIENTATION. rotateStatus: {rotateStatus}");
            // Only an explicit Portrait or PortraitReverse menu value counts as portrait, and maps
            // to PORTRAIT_REVERSED. Any other value or a failed read falls through to LANDSCAPE.
            if (result && ((rotateStatus == (int)LFDManualRotationValue.Portrait) || (rotateStatus == (int)LFDManualRotationValue.PortraitReverse)))
            {
                NotifyRotationStatus(ROTATION_STATUS.PORTRAIT_REVERSED);
                return;
            }

            NotifyRotationStatus(ROTATION_STATUS.LANDSCAPE);
        }

        /// <summary>
        /// Example: with CurrentRotationStatus LANDSCAPE and status PORTRAIT, PreRotationStatus
        /// becomes LANDSCAPE, the current status becomes PORTRAIT, and the handlers get (LANDSCAPE,
        /// PORTRAIT). When status equals the current value, nothing changes, and PreRotationStatus
        /// keeps its older value.
        /// </summary>
        private void NotifyRotationStatus(ROTATION_STATUS status)
        {
            if(CurrentRotationStatus != status)
            {
                PreRotationStatus = CurrentRotationStatus;
                CurrentRotationStatus = status;
                if(PreRotationStatus != CurrentRotationStatus)
                {
                    FSLogger.Error("RotationStatus is changed from: " + PreRotationStatus + " to: " + CurrentRotationStatus);
                    OnRotationStautsChange?.Invoke(PreRotationStatus, CurrentRotationStatus);
                }
            }
        }

        private void SyncCurrentRotationStatus()
        {
            // Stays INVALID unless a source gives a recognised reading.
            var isSync = ROTATION_STATUS.INVALID;
            // Without the rotator or the sensor, the status is set to LANDSCAPE directly with no
            // event. Then, on the menu path, a portrait menu value moves it to PORTRAIT_REVERSED
            // through NotifyRotationStatus, which raises the event (LANDSCAPE, PORTRAIT_REVERSED).
            if(!IsRotatorSupport && !IsSensorSupport)
            {
                CurrentRotationStatus = ROTATION_STATUS.LANDSCAPE;
                if (IsUsingDisplayRotatorMenu)
                {
                    CheckDisplayRotateMenuStatus();
                }
            }
            else
            {
                if (IsRotatorSupport)
                {
                    if (rotator != null)
                    {
                        rotatorOrientation = rotator.Orientation;
                        // Rotator mapping: Orientation90 is LANDSCAPE and Orientation270 is
                        // LANDSCAPE_REVERSED, while Orientation0 and Orientation180 are the
                        // portrait pair. An unknown orientation gives INVALID.
                        switch (rotatorOrientation)
                        {
                            case DisplayRotatorOrientation.Orientation90:
                                isSync = ROTATION_STATUS.LANDSCAPE;
                                break;
            
                            case DisplayRotatorOrientation.Orientation270:
                                isSync = ROTATION_STATUS.LANDSCAPE_REVERSED;
                                break;
            
                            case DisplayRotatorOrientation.Orientation0:
                                isSync = ROTATION_STATUS.PORTRAIT;
                                break;
            
                            case DisplayRotatorOrientation.Orientation180:
                                isSync = ROTATION_STATUS.PORTRAIT_REVERSED;
                                break;
                            default:
                                isSync = ROTATION_STATUS.INVALID;
                                break;
                        }
                    }
                }
                
                // Initialize probes the sensor only when there is no rotator, so in that flow only
                // one of these two blocks runs.
                if (IsSensorSupport && sensor != null)
                {
                    RotationDegree = sensor.Rotation;

                    // The sensor's numbering differs from the rotator's: Degree_0 is LANDSCAPE and
                    // Degree_180 is LANDSCAPE_REVERSED, while Degree_90 and Degree_270 are the
                    // portrait pair.
                    switch (RotationDegree)
                    {
                        case AutoRotationState.Degree_0:
                            isSync = ROTATION_STATUS.LANDSCAPE;
                            break;

                        case AutoRotationState.Degree_180:
                            isSync = ROTATION_STATUS.LANDSCAPE_REVERSED;
                            break;

                        case AutoRotationState.Degree_90:
                            isSync = ROTATION_STATUS.PORTRAIT;
                            break;

                        case AutoRotationState.Degree_270:
                            isSync = ROTATION_STATUS.PORTRAIT_REVERSED;
                            break;

                        default:
                            isSync = ROTATION_STATUS.INVALID;
                            break;
                    }
                }

                // An unrecognised reading leaves CurrentRotationStatus as it was and raises no
                // event.
                if (isSync == ROTATION_STATUS.INVALID)
                {
                    FSLogger.Error("status is invalid. skip to change status");
                } else
                {
                    NotifyRotationStatus(isSync);
                }
            }
        }

        /// <summary>
        /// Validate that target is based on landscape
        /// </summary>
        /// <returns>
        /// true if landscape, false if not
        /// </returns>
        public bool IsLandscape()
        {
            // Returns true only for LANDSCAPE or LANDSCAPE_REVERSED. On the rotator or sensor path
            // it syncs first, so the result reflects a fresh reading even if an update event is
            // late or was missed.
            if (IsRotatorSupport || IsSensorSupport)
            {//Check the degree at time of control validation since the event receiving time is unknown
                SyncCurrentRotationStatus();
            } else
            {//for devices without rotation menu. always return true. it does not need to check everytime.
                // With no rotation source and no menu key, the display is treated as landscape.
                if(IsUsingDisplayRotatorMenu == false)
                {
                    return true;
                }

                // On the menu path, the status kept up to date by the vconf callback is used
                // without reading the key again.
                if(CurrentRotationStatus == ROTATION_STATUS.LANDSCAPE || CurrentRotationStatus == ROTATION_STATUS.LANDSCAPE_REVERSED)
                {
                    return true;
                } else
                {
                    return false;
                }
            }

            if (CurrentRotationStatus == ROTATION_STATUS.LANDSCAPE || CurrentRotationStatus == ROTATION_STATUS.LANDSCAPE_REVERSED)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Terminate Device Rotate custom APIs
        /// </summary>
        public void Terminate()
        {
            // Detaches the rotator and sensor handlers. After this, the status refreshes only when
            // IsLandscape triggers a sync.
            RemoveListener();
        }
    }
}
