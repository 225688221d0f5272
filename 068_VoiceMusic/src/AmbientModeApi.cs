using System;
using System.Diagnostics;

using Tizen;
using Tizen.TV.System;
using Tizen.Applications;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Information;

/// <summary>
/// Provide Ambient mode APIs
/// </summary>
namespace VoiceMusic
{
    /// <summary>
    /// Offer APIs for Ambient mode (API for better readability from C#)
    /// </summary>
    public class AmbientModeApi
    {
        /// <summary>
        ///  Key name for getting Latest Art Mode App
        /// </summary>
        private static string m_ambientScreenLatestAppKey = "db/ambientscreen/latestapp";

        /// <summary>
        /// Art Mode App ID
        /// </summary>
        public static string AmbientAppId = "org.tizen.art-app";

        /// <summary>
        /// Ambient mode BGM status key shared with Care Service for 2019 1Q models
        /// </summary>
        private static SystemSettingsKey AmbientBgmKey = (SystemSettingsKey)10157;

        /// <summary>
        /// Vconf callback for getting latest latest application id
        /// </summary>
        private static Vconf.VconfCallBack m_ambientScreenLatestAppCallback = null;

        /// <summary>
        /// EventArgs which delivering event information
        /// </summary>
        public class LastAppEventArgs : EventArgs
        {
            public LastAppEventArgs()
            {
            }
        }

        /// <summary>
        /// Raised when last application information is changed
        /// </summary>
        private static event EventHandler<LastAppEventArgs> m_lastAppEvent;
        /// <summary>
        /// Let an external callback handle the event that last application is changed.
        /// </summary>
        public static event EventHandler<LastAppEventArgs> LastAppEvent
        {
            // The native key-change callback is registered once, on the first subscriber, and kept
            // in a static field so the delegate stays reachable while native code holds it;
            // dropping the reference could let it be collected while still registered.
            add
            {
                if (m_ambientScreenLatestAppCallback == null)
                {
                    m_ambientScreenLatestAppCallback = OnLastAppChanged;
                    Vconf.NotifyKeyChanged(m_ambientScreenLatestAppKey, m_ambientScreenLatestAppCallback, System.IntPtr.Zero);
                }
                m_lastAppEvent += value;
            }
            remove
            {
                m_lastAppEvent -= value;

                // Unregister only when the last handler is gone and a registration exists, so
                // extra removes never call IgnoreKeyChanged twice.
                if (m_lastAppEvent == null && m_ambientScreenLatestAppCallback != null)
                {
                    Vconf.IgnoreKeyChanged(m_ambientScreenLatestAppKey, m_ambientScreenLatestAppCallback);
                    // Cleared so the next add registers again.
                    m_ambientScreenLatestAppCallback = null;
                }
            }
        }

        /// <summary>
        /// EventArgs which contains information when to be called
        /// </summary>
        public class AmbientEventArgs : EventArgs
        {
            /// <summary>
            /// Ambient State Information
            /// </summary>
            public AmbientStateEnum State { get; set; }

            /// <summary>
            /// Overriden ToString
            /// </summary>
            /// <returns>The string containing event information</returns>
            public override string ToString()
            {
                return "State:" + State.ToString();
            }
        }

        /// <summary>
        /// Raised when ambient mode state is changed
        /// </summary>
        private static event EventHandler<AmbientEventArgs> m_ambientEvent;

        /// <summary>
        /// Let an external callback handle the event.
        /// </summary>
        public static event EventHandler<AmbientEventArgs> AmbientModeEvent
        {
            add
            {
                // Deviced.StateChanged is hooked only once, when the first handler arrives, so
                // each power change produces one dispatch however many subscribers there are.
                if (m_ambientEvent == null)
                {
                    Deviced.StateChanged += OnPowerStateChanged;
                }
                m_ambientEvent += value;
            }
            remove
            {
                // Guards against removing from an empty list, which would otherwise unhook a
                // handler that was never attached.
                if (m_ambientEvent != null)
                {
                    m_ambientEvent -= value;

                    // Unhook from Deviced only after the last subscriber leaves.
                    if (m_ambientEvent == null)
                    {
                        Deviced.StateChanged -= OnPowerStateChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Check if ambient mode feature is supported in this device
        /// </summary>
        /// <returns>True if ambient mode is supported</returns>
        public static bool IsSupportAmbient()
        {
            const string keyName = "com.quavilor/featureconf/ambient_screen_support";
            bool bAmbientFeatureSupported = false;
            try
            {
                // Any read failure is logged and treated as unsupported, so callers always get
                // false rather than an exception.
                bAmbientFeatureSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean(keyName);
            }
            catch (Exception)
            {
                Log.Warn(LogTag.TAG, "failed to read:" + keyName);
            }

            return bAmbientFeatureSupported;
        }

        /// <summary>
        /// Check if ambient mode is running
        /// </summary>
        /// <returns>True if ambient mode is running</returns>
        public static bool IsAmbientMode()
        {
            // Unsupported devices return before Deviced is queried at all.
            if (IsSupportAmbient() == false)
            {
                Log.Info(LogTag.TAG, "IsSupportAmbient() == false");
                return false; //Ambient mode not supported at this device
            }
            // Starts true, so if GetAmbientMode throws the result still depends only on the app
            // type check below.
            bool bIsAmbientMode = true;
            AmbientMode ambientMode = AmbientMode.Normal;
            try
            {
                ambientMode = Deviced.GetAmbientMode();
                // Only Off counts as not ambient; Normal, NormalOff and any unknown value are all
                // treated as ambient.
                switch (ambientMode)
                {
                    case AmbientMode.Off:
                        bIsAmbientMode = false;
                        break;
                    case AmbientMode.Ambient:
                    case AmbientMode.Normal:
                    case AmbientMode.NormalOff:
                        bIsAmbientMode = true;
                        break;
                    default:
                        bIsAmbientMode = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(LogTag.TAG, "exception: " + ex);
            }

            // This check overrides the mode result: even an active mode reports false unless the
            // running app type is one of the supported ones.
            if (IsSupportedAmbientModeType() == false)
            {
                // Although ambient mode is enabled in AppMediaMgr, 
                // ambient app type that VoiceAssistant supports has to be set.
                bIsAmbientMode = false;
            }

            Log.Info(LogTag.TAG, "isAmbientMode:" + bIsAmbientMode.ToString() + "  ambientMode:" + ambientMode.ToString());

            return bIsAmbientMode;
        }

        /// <summary>
        /// .Get currently running ambient application type
        /// </summary>
        /// <returns> Currently running ambient application type </returns>
        public static AmbientAppEnum GetAmbientModeType()
        {
            AmbientAppEnum appType = AmbientAppEnum.UnknownApp;
            // Not wrapped in try, so an exception from Deviced reaches the caller, including
            // IsAmbientMode and the power-state handler.
            AmbientModeType ambientModeStatus = Deviced.GetAmbientModeType();

            // The status is a flag set and the order decides priority: Ambient wins over Art, and
            // Art over Learning, when several bits are set. No bit gives UnknownApp.
            if ((ambientModeStatus & AmbientModeType.Ambient) != 0)
            {
                appType = AmbientAppEnum.AmbientApp;
            }
            else if ((ambientModeStatus & AmbientModeType.Art) != 0)
            {
                appType = AmbientAppEnum.ArtApp;
            }
            else if ((ambientModeStatus & AmbientModeType.Learning) != 0)
            {
                appType = AmbientAppEnum.AodApp;
            }


            Log.Info(LogTag.TAG, "ambientModeType:" + ambientModeStatus.ToString() + "   ambientApp:" + appType.ToString());

            return appType;
        }

        /// <summary>
        /// Check if running application has support for ambient
        /// When new application has to be supported it should be added here
        /// </summary>
        /// <returns>true or false if application type is supported or not</returns>
        public static bool IsSupportedAmbientModeType()
        {
            bool bAmbientModeTypeSupported = false;
            AmbientAppEnum ambientModeType = GetAmbientModeType();
            // Every type but UnknownApp is supported; a new AmbientAppEnum value must be added
            // here to be accepted.
            switch (ambientModeType)
            {
                case AmbientAppEnum.ArtApp:
                case AmbientAppEnum.AmbientApp:
                case AmbientAppEnum.AodApp:
                    bAmbientModeTypeSupported = true;
                    break;
                default:
                    bAmbientModeTypeSupported = false;
                    break;
            }
            return bAmbientModeTypeSupported;
        }

        /// <summary>
        /// Launch splash screen
        /// </summary>
        public static void LaunchAmbientSplashScreen()
        {
            Log.Info(LogTag.TAG, "");

            AppControl appControl = new AppControl();
            appControl.ApplicationId = AmbientAppId;
            // Extra data keys are read by the launched app; the splash screen is requested as
            // non-cancelable.
            appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
            appControl.ExtraData.Add("__K_EX_SPLASH_SCREEN_CANCELABLE", "false");

            try
            {
                AppControl.SendLaunchRequest(appControl);
                Log.Info(LogTag.TAG, "SendLaunchRequest() done");
            }
            catch (Exception ex)
            {
                Log.Warn(LogTag.TAG, "SendLaunchRequest exception:" + ex);
            }
        }

        /// <summary>
        /// Exit ambient mode
        /// </summary>
        public static void ExitAmbient()
        {
            Log.Info(LogTag.TAG, "");

            AppControl appControl = new AppControl();
            appControl.ApplicationId = AmbientAppId;
            // Exit is requested by launching the same app with mode set to exit, not by
            // terminating it.
            appControl.ExtraData.Add("mode", "exit");

            try
            {
                AppControl.SendLaunchRequest(appControl);
                Log.Info(LogTag.TAG, "SendLaunchRequest() done");
            }
            catch (Exception ex)
            {
                Log.Warn(LogTag.TAG, "SendLaunchRequest exception:" + ex);
            }
        }

        /// <summary>
        /// Invoked on ART mode app state is changed
        /// </summary>
        private static void OnLastAppChanged(System.IntPtr node, System.IntPtr userData)
        {
            try
            {
                Log.Info(LogTag.TAG, "");

                LastAppEventArgs ea = new LastAppEventArgs();

                // Sender is null because the event is static; the args carry no data, so handlers
                // must read the new state themselves.
                if (m_lastAppEvent != null) m_lastAppEvent(null, ea);
            }
            catch (Exception ex)
            {
                Log.Warn(LogTag.TAG, "exception:" + ex);
            }
        }

        /// <summary>
        /// Check if ambient mode app is active
        /// </summary>
        /// <returns>true if ambient app is visible, currently</returns>
        public static bool IsAmbientAppActive()
        {
            bool bAppActive = false;
            string logMessage = "";

            try
            {
                // Constructing the context throws InvalidOperationException when the app is not
                // running, which is logged and reported as not active.
                using (ApplicationRunningContext appRunningContext = new ApplicationRunningContext(AmbientAppId))
                {
                    logMessage = "appRunningContext.State:" + appRunningContext.State.ToString();
                    // Only Foreground counts; a running background app still gives false.
                    if (appRunningContext.State == ApplicationRunningContext.AppState.Foreground)
                    {
                        bAppActive = true;
                    }
                }
            }
            catch (InvalidOperationException Ex)
            {
                Log.Info(LogTag.TAG, "Message:" + Ex.Message);
            }
            catch (Exception ex)
            {
                Log.Info(LogTag.TAG, "Exception ex:" + ex);
            }
            Log.Info(LogTag.TAG, logMessage + "  bAppActive:" + bAppActive.ToString());

            return bAppActive;
        }

        /// <summary>
        /// Check terms & condition is agreed
        /// If terms & condition is declined, this vconf value is 0
        /// </summary>
        /// <returns>true if agreed, false if declined</returns>
        public static bool IsTermAndConditionAgreed()
        {
            string defaultDisclaimerAgreeKey = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
            bool agreed = false;

            // Return value ignored; on a failed read the out value is 0, which reads as declined.
            Vconf.GetInt(defaultDisclaimerAgreeKey, out int termAndConditionAgreed);

            Log.Debug(LogTag.TAG, "defaultDisclaimerAgree:" + termAndConditionAgreed.ToString());

            // Any nonzero value counts as agreed.
            if (termAndConditionAgreed != 0)
            {
                agreed = true;
            }

            return agreed;
        }

        /// <summary>
        /// (Only for 2019 1Q models) Get ambient BGM status to determine whether BGM is enabled or not
        /// </summary>
        /// <returns>Current ambient BGM status</returns>
        private static AmbientBgmStatusEnum GetAmbientBgmStatus()
        {
            // The raw int is cast without range checks, so an unknown value becomes an undefined
            // enum member and falls to the default branches.
            SystemSettings.GetValueInt(AmbientBgmKey, out int ambientBgmStatus);
            AmbientBgmStatusEnum ambientBgmStatueE = (AmbientBgmStatusEnum)ambientBgmStatus;

            Log.Info(LogTag.TAG, "ambientBgmStatus:" + ambientBgmStatus.ToString() + "  ambientBgmStatueE:" + ambientBgmStatueE.ToString());

            return ambientBgmStatueE;
        }

        /// <summary>
        /// (Only for 2019 1Q models) Set ambient BGM status to request 
        /// </summary>
        /// <param name="ambientBgmStatusE">Ambient BGM Status</param>
        private static void SetAmbientBgmStatus(AmbientBgmStatusEnum ambientBgmStatusE)
        {
            int ambientBgmStatus = (int)ambientBgmStatusE;
            Log.Info(LogTag.TAG, "ambientBgmStatus:" + ambientBgmStatus.ToString() + "  ambientBgmStatueE:" + ambientBgmStatusE.ToString());
            SystemSettings.SetValueInt(AmbientBgmKey, ambientBgmStatus);
        }

        /// <summary>
        /// (Only for 2019 1Q models) Get ambient BGM mode 
        /// </summary>
        /// <returns>Ambient BGM mode - Start or Stop</returns>
        public static AmbientBgmMode GetAmbientBgmMode()
        {
            AmbientBgmStatusEnum ambientBgmStatus = GetAmbientBgmStatus();
            AmbientBgmMode ambientBgmMode = AmbientBgmMode.Stop;
            // Both pending requests map to Start as well as playing; only Stopped and unknown
            // values give Stop.
            switch (ambientBgmStatus)
            {
                case AmbientBgmStatusEnum.BgmPlaying:
                    ambientBgmMode = AmbientBgmMode.Start;
                    break;
                case AmbientBgmStatusEnum.BgmRequestStop:
                    ambientBgmMode = AmbientBgmMode.Start;
                    break;
                case AmbientBgmStatusEnum.BgmRequestPlay:
                    ambientBgmMode = AmbientBgmMode.Start;
                    break;
                case AmbientBgmStatusEnum.BgmStopped:
                    ambientBgmMode = AmbientBgmMode.Stop;
                    break;
                default:
                    ambientBgmMode = AmbientBgmMode.Stop;
                    break;
            }

            Log.Info(LogTag.TAG, "ambientBgmMode:" + ambientBgmMode.ToString());
            return ambientBgmMode;
        }

        /// <summary>
        /// (Only for 2019 1Q models) Set ambient BGM mode by ambient BGM status.
        /// If current status is already BGM start or Stop, then just skip
        /// To update, BGM status should be changed between BGM playing state and BGM stopping state
        /// </summary>
        /// <param name="bgmMode">Ambient BGM mode</param>
        public static void SetAmbientBgmMode(AmbientBgmMode bgmMode)
        {
            Log.Info(LogTag.TAG, "bgmMode:" + bgmMode.ToString());
            AmbientBgmStatusEnum ambientBgmStatusE = GetAmbientBgmStatus();

            switch (bgmMode)
            {
                case AmbientBgmMode.Start:
                    // A pending play request is treated like playing, so a second request is not
                    // written.
                    if (ambientBgmStatusE == AmbientBgmStatusEnum.BgmPlaying ||
                        ambientBgmStatusE == AmbientBgmStatusEnum.BgmRequestPlay)
                    {
                        Log.Info(LogTag.TAG, "do nothing since current status is already play or requested to be played");
                        return;
                    }
                    SetAmbientBgmStatus(AmbientBgmStatusEnum.BgmRequestPlay);
                    break;
                case AmbientBgmMode.Stop:
                    // Stop is written only from a playing or play-requested state; Stopped and
                    // RequestStop leave the setting untouched.
                    if (ambientBgmStatusE == AmbientBgmStatusEnum.BgmPlaying ||
                        ambientBgmStatusE == AmbientBgmStatusEnum.BgmRequestPlay)
                    {
                        SetAmbientBgmStatus(AmbientBgmStatusEnum.BgmRequestStop);
                        return;
                    }
                    Log.Info(LogTag.TAG, "do nothing since current status is already stopped or requested to be stopped");
                    return;
                default:
                    break;
            }
        }

        #region private 
        /// <summary>
        /// Invoked on ambient mode power state is changed
        /// </summary>
        private static void OnPowerStateChanged(object sender, PowerStateChangedEventArgs ea)
        {
            try
            {
                Log.Error(LogTag.TAG, "AmbientMode:" + ea.CurMode.ToString() + "  ea.CurState:" + ea.CurState.ToString());

                // First condition is less stricted than second one
                // so that desired event will be notified even if its status is not set in timely manner
                if (ea.CurState == PowerState.Active)
                {
                    switch (ea.CurMode)
                    {
                        case AmbientMode.Ambient:
                        case AmbientMode.Normal:
                        case AmbientMode.NormalOff:
                            // Started is raised only if the app type is supported; otherwise the
                            // method returns with no event.
                            if (IsSupportedAmbientModeType())
                            {
                                AmbientEventArgs ambientStartEventArgs = new AmbientEventArgs();
                                ambientStartEventArgs.State = AmbientStateEnum.Started;
                                if (m_ambientEvent != null) m_ambientEvent(null, ambientStartEventArgs);
                            }
                            return;
                    }
                }

                // Terminated is raised for mode Off or an Invalid state, even if another Off
                // arrives, so handlers may see it repeatedly.
                if (ea.CurMode == AmbientMode.Off || ea.CurState == PowerState.Invalid)
                {
                    AmbientEventArgs ambientStopEventArgs = new AmbientEventArgs();
                    ambientStopEventArgs.State = AmbientStateEnum.Terminated;
                    if (m_ambientEvent != null) m_ambientEvent(null, ambientStopEventArgs);
                }

                Log.Debug(LogTag.TAG, "Finish");
            }
            catch (Exception ex)
            {
                Log.Warn(LogTag.TAG, "exception:" + ex);
            }
        }

        /// <summary>
        /// Ambient mode app information enum
        /// </summary>
        public enum AmbientAppEnum
        {
            /// <summary>
            /// Values are used as returned types; 0 is the fallback when no mode bit matches.
            /// </summary>
            UnknownApp = 0,                                  /// unknown app - should check once more about the app
            AmbientApp = 1,                                  /// ambient app - ambient clock
            ArtApp = 2,                                      /// art-app - art mode
            AodApp = 3,                                      /// AoD learning - AoD learning 
        };

        /// <summary>
        /// Ambient mode app state enum
        /// </summary>
        public enum AmbientStateEnum
        {
            Unknown = 0,                                     /// Unknown 
            Started = 1,                                     /// Start state - ambient mode is started
            Terminated = 2                                   /// Terminated state - ambient mode is terminated
        };

        /// <summary>
        /// (Only for 2019 1Q models) Ambient mode bgm status enum
        /// </summary>
        private enum AmbientBgmStatusEnum
        {
            /// <summary>
            /// Numeric values are the ones stored in the shared setting and must stay as they are.
            /// </summary>
            BgmStopped = 0,                                  /// BGM stopped at the moment
            BgmPlaying = 1,                                  /// BGM playing at the moment
            BgmRequestStop = 2,                              /// BGM stop request is initated by Care Service or VoiceAssistant
            BgmRequestPlay = 3,                              /// BGM play request is initated by Care Service or VoiceAssistant
        }
        #endregion private
    }
}
