/*
 * Wraps the platform screen manager and power service for the art app: it turns the app's
 * AppUIStatus values into ambient screen states, picture modes and picture settings, and relays
 * their change events into DataEventManager messages, mobile broadcasts and KPI logs. Initialize
 * subscribes six static handlers to Deviced and ScreenAPI events, and both SetUIStatus and
 * SetAmbientScreenPictureMode redo that subscription once they see the screen manager come up. All
 * state is static and shared: a cached frame-flag result, a timeline-posted flag, the last
 * reported screen state and a pending picture type. Most calls map a negative or non-zero native
 * return code to false and log it.
 */
using System;
using System.Threading;
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Screen;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Stateless facade over ScreenAPI and Deviced; every member is static, so the fields below are
    /// shared by all callers and by the event handlers.
    /// </summary>
    public class ArtScreenAPI
    {
        /// <summary>
        /// Attaches one handler per event with +=, so calling it twice without UnInitialize in
        /// between would make each handler run twice per event.
        /// </summary>
        public static void Initialize()
        {
            ArtLog.E("ArtScreenAPI initialize");
            Deviced.StateChanged += OnPowerStateChangeEvent;
            ScreenAPI.AmbientScreenStateChanged += OnAmbientScreenStateChangedEvent;
            ScreenAPI.LifestyleappWakeupChanged += OnLifestyleappWakeupChanged;
            ScreenAPI.LifestyleappShowBlackscreenChanged += OnLifeStyleappShowBlackscreenChanged;
            ScreenAPI.MobileDetectionStateChanged += OnMobileDetectionStateChanged;
            ScreenAPI.AmbientappSensorWakeupChanged += OnSensorWakeupChanged;
        }

        /// <summary>
        /// Detaches the same six handlers that Initialize attaches; the retry loops call it right
        /// before Initialize so that the handlers end up attached only once.
        /// </summary>
        public static void UnInitialize()
        {
            ArtLog.E("ArtScreenAPI UnInitialize");
            Deviced.StateChanged -= OnPowerStateChangeEvent;
            ScreenAPI.AmbientScreenStateChanged -= OnAmbientScreenStateChangedEvent;
            ScreenAPI.LifestyleappWakeupChanged -= OnLifestyleappWakeupChanged;
            ScreenAPI.LifestyleappShowBlackscreenChanged -= OnLifeStyleappShowBlackscreenChanged;
            ScreenAPI.MobileDetectionStateChanged -= OnMobileDetectionStateChanged;
            ScreenAPI.AmbientappSensorWakeupChanged -= OnSensorWakeupChanged;
        }

        /// <summary>
        /// Returns false when the native call returns anything other than 0; the value in reason is
        /// then whatever the native call left in it.
        /// </summary>
        public static bool GetAmbientAppTerminateReason(ref ScreenManagerAmbientappTerminateReason reason)
        {
            var ret = ScreenAPI.ScreenManagerGetAmbientappTerminateReason(ref reason);
            if(ret != 0)
            {
                ArtLog.E("Fail to get terminate reason");
                return false;
            }
            return true;
        }

        public static bool SetAmbientAppTerminateReason(ScreenManagerAmbientappTerminateReason reason)
        {
            var ret = ScreenAPI.ScreenManagerSetAmbientappTerminateReason(reason);
            if (ret != 0)
            {
                ArtLog.E("Fail to set terminate reason");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports the current ambient screen state as an AppUIStatus, but only when Deviced
        /// reports a Frame or Ambient mode type; otherwise it returns None without asking the
        /// screen manager.
        /// </summary>
        internal static AppUIStatus GetUIStatus()
        {
            var deviced_modeType = Deviced.GetAmbientModeType();
            ArtLog.E("Current ambient mode type : " + deviced_modeType.ToString());

            if (IsLifeStyleType(deviced_modeType) != true)
            {
                ArtLog.E(" it is not lifestyle mode ");
                return AppUIStatus.None;
            }
            // The return code of the query is not checked, so if the query fails, state keeps the
            // 0 it was seeded with and the switch maps it like any other value.
            ScreenManagerAmbientScreenState state = 0;
            ScreenAPI.ScreenManagerGetAmbientScreenState(ref state);

            AppUIStatus artUIStatus = AppUIStatus.None;

            switch (state)
            {
                case ScreenManagerAmbientScreenState.Off:
                    artUIStatus = AppUIStatus.None;
                    break;

                case ScreenManagerAmbientScreenState.Nav:
                    artUIStatus = AppUIStatus.Navigation;
                    break;

                case ScreenManagerAmbientScreenState.On:
                    artUIStatus = AppUIStatus.FullScreen;
                    break;

                case ScreenManagerAmbientScreenState.Inactive:
                    artUIStatus = AppUIStatus.Inactive;
                    break;

                case ScreenManagerAmbientScreenState.Suspend:
                    artUIStatus = AppUIStatus.Suspend;
                    break;

                // An unknown state is logged and artUIStatus stays None.
                default:
                    ArtLog.E("undefined state : " + state.ToString());
                    break;
            }
            ArtLog.I(string.Format("artUIStatus: {0}", artUIStatus));
            return artUIStatus;
        }

        /// <summary>
        /// Moves the screen manager to the state matching status, then keeps the off-timer, the art
        /// boot file and the mobile broadcast in step with it. Returns false only for a status
        /// outside the five handled values.
        /// </summary>
        internal static bool SetUIStatus(AppUIStatus status, bool forced = false)
        {
            // Polls up to 100 times at 100 ms, about 10 seconds, for the screen manager to be
            // ready. When it becomes ready the event handlers are re-attached; if it never does,
            // the method goes on and issues its calls anyway.
            if (!ScreenAPI.ScreenManagerIsInitialized())
            {
                const int threshold = 100;
                int count = 0;
                while (count < threshold)
                {
                    if (ScreenAPI.ScreenManagerIsInitialized())
                    {
                        ArtLog.E("init screenAPI");
                        UnInitialize();
                        Initialize();
                        break;
                    }
                    else
                    {
                        Thread.Sleep(100);
                        count++;
                        ArtLog.E("Waiting for screend...");
                    }
                    
                }
            }

            // Skips the work when the screen already shows this status; forced makes it re-apply
            // the same status, for example to re-send the broadcast and refresh the boot file.
            if (GetUIStatus() == status && forced == false)
            {
                ArtLog.I("SetAmbientScreenState+ Already set to " + status.ToString());
                return true;
            }

            ArtLog.I(string.Format("SetAmbientScreenState+ SetUIStatus to : {0}, forced : {1}", status.ToString(), forced));
            ScreenManagerAmbientScreenState state = 0;
            // Runs before the switch, so the limit-bright mode is updated even for a status that
            // the switch then rejects.
            SetColorSensorDemoMode(status);
            string changeMessage = null;

            switch (status)
            {
                case AppUIStatus.None:
                    state = ScreenManagerAmbientScreenState.Off;
                    changeMessage = "off";
                    break;

                case AppUIStatus.Navigation:
                    state = ScreenManagerAmbientScreenState.Nav;
                    changeMessage = "nav";
                    break;

                case AppUIStatus.FullScreen:
                    state = ScreenManagerAmbientScreenState.On;
                    changeMessage = "on";
                    break;

                // Inactive and Suspend leave changeMessage null, so these two states change the
                // screen but send no art-mode broadcast.
                case AppUIStatus.Inactive:
                    state = ScreenManagerAmbientScreenState.Inactive;
                    break;

                case AppUIStatus.Suspend:
                    state = ScreenManagerAmbientScreenState.Suspend;
                    break;

                default:
                    ArtLog.E("undefined state : " + status.ToString());
                    return false;
            }

            // Changed API for bezel camera case
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                // Only on Frame, the off-timer runs while the screen is On and is stopped for
                // every other state.
                ScreenAPI.ScreenManagerSetAmbientScreenState(state, ScreenManagerLifestyleAppType.Frame); // Frame is Lifestyle app

                if (state == ScreenManagerAmbientScreenState.On)
                    OffTimerControl.Instance.StartTimer(false);
                else
                    OffTimerControl.Instance.StopTimer();
            }
            else
            {
                ScreenAPI.ScreenManagerSetAmbientScreenState(state, ScreenManagerLifestyleAppType.Ambient); // Ambient is Lifestyle app
            }

            // The boot file is removed only for Off; any other accepted state, including Inactive
            // and Suspend, makes sure it exists.
            if (state == ScreenManagerAmbientScreenState.Off)
                DeleteArtBootFile();
            else
                CreateArtBootFile();

            if(string.IsNullOrEmpty(changeMessage) == false)
                IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastArtModeChanged(changeMessage));

            return true;
        }

        /// <summary>
        /// Queues the deletion on FSLazyThread instead of doing file I/O here. The Luxo check and
        /// the existence check run inside the job, when it executes, and the catch only covers
        /// registering the job.
        /// </summary>
        private static void DeleteArtBootFile()
        {
            try
            {
                FSLazyThread.RegisterJob(new DelegateJob((o) =>
                {
                    if (SystemInfoUtil.IsAmbientLuxoSupport)
                    {
                        ArtLog.E(" Not support ART BOOT");
                        return;
                    }

                    // Deleting only when the file exists makes repeated Off transitions harmless.
                    if (File.Exists(Config.Path.ArtBootFilePath))
                    {
                        ArtLog.E(" Remove art boot file ");
                        File.Delete(Config.Path.ArtBootFilePath);
                    }
                    ArtLog.E(string.Format("ArtBoot Exists({0})", File.Exists(Config.Path.ArtBootFilePath)));
                })
                );
            }
            catch (Exception e)
            {
                ArtLog.Exception(e);
            }
        }

        /// <summary>
        /// Counterpart of DeleteArtBootFile with the same queuing and Luxo check; it creates an
        /// empty file only when none exists, so repeated calls leave an existing file as it is.
        /// </summary>
        private static void CreateArtBootFile()
        {
            try
            {
                FSLazyThread.RegisterJob(new DelegateJob((o) =>
                {
                    if (SystemInfoUtil.IsAmbientLuxoSupport)
                    {
                        ArtLog.E(" Not support ART BOOT");
                        return;
                    }

                    if (File.Exists(Config.Path.ArtBootFilePath) == false)
                    {
                        ArtLog.E(" Create art boot file ");
                        // The file is only a marker: it is created empty and closed at once.
                        using (FileStream fs = File.Create(Config.Path.ArtBootFilePath))
                        {
                            fs.Close();
                        }
                    }
                    ArtLog.E(string.Format("ArtBoot Exists({0})", File.Exists(Config.Path.ArtBootFilePath)));
                })
               );
            }
            catch (Exception e)
            {
                ArtLog.Exception(e);
            }
        }

        /// <summary>
        /// Applies a picture type to the screen manager; when called with the default Invalid, it
        /// uses LastSavedPictureType instead. Example: LastSavedPictureType is Invalid and no type
        /// is given, so the method logs and returns false without any native call.
        /// </summary>
        internal static bool UpdateAmbientScreenPictureType(ScreenManagerAmbientScreenPictureType type = ScreenManagerAmbientScreenPictureType.Invalid)
        {
            if (type == ScreenManagerAmbientScreenPictureType.Invalid)
                type = LastSavedPictureType;

            if (type == ScreenManagerAmbientScreenPictureType.Invalid)
            {
                ArtLog.E("picture mode can not be invalid");
                return false;
            }

            if (ScreenAPI.ScreenManagerSetAmbientScreenPictureType(type) < 0)
            {
                ArtLog.E("Set Art PictureMode retun false");
                // On failure and on success alike, the saved type is cleared, so a pending type is
                // attempted at most once.
                LastSavedPictureType = ScreenManagerAmbientScreenPictureType.Invalid;
                return false;
            }

            LastSavedPictureType = ScreenManagerAmbientScreenPictureType.Invalid;
            return true;
        }

        /// <summary>
        /// Turns the ambient picture mode on or off for status, through the synchronous native call
        /// when sync is true and the plain call otherwise. Returns false when the platform lacks
        /// picture setting support or when the native call reports an error.
        /// </summary>
        internal static bool SetAmbientScreenPictureMode(AppUIStatus status, bool sync, bool forced = false)
        {
            ArtLog.E(string.Format("!!status : {0}, sync : {1}, forced : {2}", status.ToString(), sync, forced));

            if (SystemInfoUtil.IsAmbientPictureSettingSupport == false)
            {
                ArtLog.E("Do not support picture setting");
                return false;
            }

            // Same wait-and-reattach loop as in SetUIStatus: up to 100 polls of 100 ms, then the
            // method continues whether or not the manager is ready.
            if (!ScreenAPI.ScreenManagerIsInitialized())
            {
                const int threshold = 100;
                int count = 0;
                while (count < threshold)
                {
                    if (ScreenAPI.ScreenManagerIsInitialized())
                    {
                        ArtLog.E("init screenAPI");
                        UnInitialize();
                        Initialize();
                        break;
                    }
                    else
                    {
                        Thread.Sleep(100);
                        count++;
                        ArtLog.E("Waiting for screend...");
                    }

                }
            }

            int ret = 0;

            ScreenManagerAmbientScreenPictureMode pictureMode = ScreenManagerAmbientScreenPictureMode.Off;

            // None maps to Off and the other four statuses to On; any other value keeps the Off
            // the variable was seeded with.
            switch (status)
            {
                case AppUIStatus.None:
                    pictureMode = ScreenManagerAmbientScreenPictureMode.Off;
                    break;
                case AppUIStatus.Navigation:
                case AppUIStatus.FullScreen:
                case AppUIStatus.Inactive:
                case AppUIStatus.Suspend:
                    pictureMode = ScreenManagerAmbientScreenPictureMode.On;
                    break;
            }

            // Both branches pick the Frame or Ambient app type from LifeStyleType, the same way
            // SetUIStatus does.
            if (sync)
            {
                if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
                {
                    ret = ScreenAPI.ScreenManagerSetAmbientScreenPictureModeSync(pictureMode, ScreenManagerLifestyleAppType.Frame,forced);
                }
                else
                {
                    ret = ScreenAPI.ScreenManagerSetAmbientScreenPictureModeSync(pictureMode, ScreenManagerLifestyleAppType.Ambient,forced);
                }
            }
            else
            {
                // Changed API for bezel camera case
                if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
                {
                    ret = ScreenAPI.ScreenManagerSetAmbientScreenPictureMode(pictureMode, ScreenManagerLifestyleAppType.Frame,forced); // Frame is Lifestyle app
                }
                else
                {
                    ret = ScreenAPI.ScreenManagerSetAmbientScreenPictureMode(pictureMode, ScreenManagerLifestyleAppType.Ambient,forced); // Ambient is Lifestyle app
                }
            }

            if (ret != 0)
            {
                ArtLog.E(string.Format("Screen API return Fail. Error code : {0}", ret));
                // Fallback
                if (ret == -4)
                {
                    if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
                    {
                        ret = ScreenAPI.ScreenManagerSetAmbientScreenPictureMode(pictureMode, ScreenManagerLifestyleAppType.Frame);
                    }
                    else
                    {
                        ret = ScreenAPI.ScreenManagerSetAmbientScreenPictureMode(pictureMode, ScreenManagerLifestyleAppType.Ambient);
                    }
                }

                // When turning the mode off has failed, any pending LastSavedPictureType is
                // applied through UpdateAmbientScreenPictureType and then cleared.
                if (pictureMode == ScreenManagerAmbientScreenPictureMode.Off)
                {
                    UpdateAmbientScreenPictureType(ScreenManagerAmbientScreenPictureType.Invalid);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Value 1 enables the brightness sensor and any other value disables it. The night-mode
        /// KPI is sent with the raw value even when the native call fails.
        /// </summary>
        internal static bool SetBrightnessSensorSettingValue(int value)
        {
            bool ret = true;
            ArtLog.I(string.Format("value: {0}", value));

            if (ScreenAPI.ScreenManagerSetBrightnessSensorEnableValue(value == 1 ? true : false) < 0)
            {
                ArtLog.E("failed to set brightness sensor enable value");
                ret = false;
            }

            KPILog.Instance.EV024_SETTING_NIGHTMODE.NightValue = value;
            KPILog.Instance.EV024_SETTING_NIGHTMODE.SendKPILog(KPIServiceType.Art);

            return ret;
        }

        /// <summary>
        /// Converts the native bool to 1 or 0; on failure value is set to 0 and false is returned,
        /// so callers must check the result before trusting a 0.
        /// </summary>
        internal static bool GetBrightnessSensorSettingValue(out int value)
        {
            ArtLog.I("+");

            bool is_enable = false;
            if (ScreenAPI.ScreenManagerGetBrightnessSensorEnableValue(ref is_enable) < 0)
            {
                ArtLog.E("failed to get brightness sensor enable value");
                value = 0;
                return false;
            }

            if (is_enable)
                value = 1;
            else
                value = 0;

            return true;
        }

        /// <summary>
        /// Writes one picture setting for the current lifestyle app type; a negative native result
        /// makes it return false, but the KPI logs are still sent.
        /// </summary>
        internal static bool SetPictureSetting(ScreenManagerAmbientPictureSetting mode, int value)
        {
            bool ret = true;

            ArtLog.E(string.Format("mode : {0}, value: {1}", mode, value));

            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                if (ScreenAPI.ScreenManagerSetAmbientPictureSettingValue(ScreenManagerLifestyleAppType.Frame, mode, value) < 0)
                {
                    ArtLog.E("failed to set brightness");
                    ret = false;
                }

                // Only on Frame is the per-mode KPI sent here. Because EV021 with "brightness" is
                // then sent again below for both app types, a Frame Brightness change logs EV021
                // twice and a Frame Color change logs "colortone" and then "brightness".
                SendPictureSettingKPI(mode, value);
            }
            else
            {
                if (ScreenAPI.ScreenManagerSetAmbientPictureSettingValue(ScreenManagerLifestyleAppType.Ambient, mode, value) < 0)
                {
                    ArtLog.E("failed to set brightness");
                    ret = false;
                }
            }

            KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.ScaleSelected = "brightness";
            KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.SendKPILog(KPIServiceType.Art);

            return ret;
        }

        /// <summary>
        /// Reads one picture setting into value; on a negative native result value is 0 and the
        /// method returns false.
        /// </summary>
        internal static bool GetPictureSetting(ScreenManagerAmbientPictureSetting mode, out int value)
        {
            int brightness = 0;
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                if (ScreenAPI.ScreenManagerGetAmbientPictureSettingValue(ScreenManagerLifestyleAppType.Frame, mode, ref brightness) < 0)
                {
                    ArtLog.E("failed to get brightness");
                    value = 0;
                    return false;
                }
            }
            else
            {
                if (ScreenAPI.ScreenManagerGetAmbientPictureSettingValue(ScreenManagerLifestyleAppType.Ambient, mode, ref brightness) < 0)
                {
                    ArtLog.E("failed to get brightness");
                    value = 0;
                    return false;
                }
            }

            ArtLog.E(string.Format("brightness : {0}", brightness));
            value = brightness;
            return true;
        }

        /// <summary>
        /// Both out values are always assigned. On failure they hold whatever the native call left
        /// in the zero-seeded locals, and false is returned.
        /// </summary>
        internal static bool GetPictureSettingRange(ScreenManagerAmbientPictureSetting mode, out int minValue, out int maxValue)
        {
            ArtLog.E("+");

            int minBrightness = 0;
            int maxBrightness = 0;

            bool ret = true;

            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                if (ScreenAPI.ScreenManagerGetAmbientPictureSettingRange(mode, ref minBrightness, ref maxBrightness, ScreenManagerLifestyleAppType.Frame) < 0)
                {
                    ArtLog.E("critical! : failed to get backlight range");
                    ret = false;
                }
            }
            else
            {
                if (ScreenAPI.ScreenManagerGetAmbientPictureSettingRange(mode, ref minBrightness, ref maxBrightness, ScreenManagerLifestyleAppType.Ambient) < 0)
                {
                    ArtLog.E("critical! : failed to get backlight range");
                    ret = false;
                }
            }

            minValue = minBrightness;
            maxValue = maxBrightness;

            return ret;
        }

        /// <summary>
        /// Resets the given setting through the Frame app type without checking LifeStyleType; any
        /// result of 0 or more counts as success.
        /// </summary>
        internal static bool ResetPictureSetting(ScreenManagerAmbientPictureSetting type)
        {
            int ret = ScreenAPI.ScreenManagerResetAmbientPictureSettingValue(ScreenManagerLifestyleAppType.Frame, type);
            ArtLog.E(string.Format("type : {0} , ret : {1}", type, ret));
            return ret >= 0;
        }

        /// <summary>
        /// Does nothing when the platform lacks auto brightness support. The native result is only
        /// logged, and the KPI is sent whenever isNeededKPI is true, whatever that result was.
        /// </summary>
        internal static void SetAutoBrightness(bool value, bool isNeededKPI)
        {
            if (SystemInfoUtil.IsAutoBrightnessSupport == false)
            {
                ArtLog.E("Cannot set auto brightness because it isn't supported.");
                return;
            }
            int result = ScreenAPI.ScreenManagerSetAutoBrightnessSettingValue(value, ScreenManagerLifestyleAppType.Ambient);
            ArtLog.I("ret : " + result.ToString());

            if (isNeededKPI)
            {
                KPILog.Instance.EV104_AMBIENT_AUTOBRIGHT.OnOffValue = value;
                KPILog.Instance.EV104_AMBIENT_AUTOBRIGHT.SendKPILog(KPIServiceType.Ambient);
            }
        }

        /// <summary>
        /// The native return code is ignored, so a failed read returns the false the local was
        /// seeded with.
        /// </summary>
        internal static bool GetAutoBrightness()
        {
            bool value = false;
            ScreenAPI.ScreenManagerGetAutoBrightnessSettingValue(ref value, ScreenManagerLifestyleAppType.Ambient);
            ArtLog.E("ret : " + value.ToString());
            return value;
        }

        /// <summary>
        /// value is cast directly to ScreenManagerMotionSensorSettingValue, so callers must pass a
        /// value of that enum. The time string for the KPI is looked up before the set call, and
        /// the KPI is sent even when the set fails.
        /// </summary>
        internal static bool SetMotionSensorSettingValue(int value)
        {
            bool ret = true;
            ArtLog.I(string.Format("value: {0}", value));
            string stringValue = null;
            SensorUtil.GetMotionSensorSettingTimeString((ScreenManagerMotionSensorSettingValue)value, out stringValue);
            if (ScreenAPI.ScreenManagerSetMotionSensorSettingValue((ScreenManagerMotionSensorSettingValue)value) != 0)
            {
                ArtLog.E("Fail to set motion sensor setting value");
                ret = false;
            }
            KPILog.Instance.EV022_SETTING_SLEEPAFTER.Sleep = stringValue;
            KPILog.Instance.EV022_SETTING_SLEEPAFTER.SendKPILog(KPIServiceType.Art);
            return ret;
        }

        internal static bool GetMotionSensorSettingValue(ref ScreenManagerMotionSensorSettingValue value)
        {
            if (ScreenAPI.ScreenManagerGetMotionSensorSettingValue(ref value) != 0)
            {
                ArtLog.E("Fail to get motion sensor setting value");
                return false;
            }
            return true;
        }

        /// <summary>
        /// When the first attempt fails, a job on FSLazyThread retries up to 50 times at 100 ms,
        /// about 5 seconds. This method returns false right away, so callers never learn whether a
        /// retry succeeded.
        /// </summary>
        internal static bool SetFrameTVFlag()
        {
            if (ScreenAPI.ScreenManagerSetFrameTVFlag() < 0)
            {
                ArtLog.E("Fail to set FrameTVFlag");
                FSLazyThread.RegisterJob(new DelegateJob((o) =>
               {
                   int count = 0;
                   int threshold = 50;
                   while (count < threshold)
                   {
                       if (ScreenAPI.ScreenManagerSetFrameTVFlag() >= 0)
                       {
                           break;
                       }
                       else
                       {
                           Thread.Sleep(100);
                           count++;
                           ArtLog.E("Waiting for screend...");
                       }
                   }
               }));
                return false;
            }
            else
            {
                ArtLog.E("set FrameTVFlag!");
                return true;
            }
        }

        /// <summary>
        /// The first successful query is cached in isExistFrameFlag and returned on later calls
        /// without asking the screen manager again. A failed query is not cached, so the next call
        /// asks again. SetFrameTVFlag does not update the cache.
        /// </summary>
        internal static bool IsExistFrameTVFlag(out bool IsFrameTVFlagExist)
        {
            if (isExistFrameFlag != null)
            {
                // Reads the bool? as a plain bool; the null check above makes both branches of
                // this test defined.
                bool isFrameTV = (isExistFrameFlag == true) ? true : false;
                ArtLog.E(string.Format("Frame TV flag : {0}", isFrameTV));
                IsFrameTVFlagExist = isFrameTV;
                return true;
            }

            bool frameTVFlag = false;
            if (ScreenAPI.ScreenManagerIsFrameTVFlagExist(ref frameTVFlag) < 0)
            {
                ArtLog.E("Frame TV flag does not exist.!");
                IsFrameTVFlagExist = frameTVFlag;
                return false;
            }

            IsFrameTVFlagExist = frameTVFlag;
            isExistFrameFlag = frameTVFlag;
            ArtLog.E(string.Format("IsFrameTVFlagExist : {0}", frameTVFlag));
            return true;
        }


        /// <summary>
        /// Same state-to-status mapping as the switch in GetUIStatus, but without the
        /// lifestyle-mode check; unknown states are logged and map to None.
        /// </summary>
        internal static AppUIStatus ConvertAmbientScreenState(ScreenManagerAmbientScreenState state)
        {
            switch (state)
            {
                case ScreenManagerAmbientScreenState.Off:
                    return AppUIStatus.None;

                case ScreenManagerAmbientScreenState.Nav:
                    return AppUIStatus.Navigation;

                case ScreenManagerAmbientScreenState.On:
                    return AppUIStatus.FullScreen;

                case ScreenManagerAmbientScreenState.Inactive:
                    return AppUIStatus.Inactive;

                case ScreenManagerAmbientScreenState.Suspend:
                    return AppUIStatus.Suspend;


                default:
                    ArtLog.E("undefined state " + state.ToString());
                    return AppUIStatus.None;
            }
        }

        /// <summary>
        /// Acts only on Frame. The limit-bright mode is set to 1 only when the use_mode key is 1,
        /// the color sensor key is non-zero and status is Navigation or FullScreen, and to 0 in
        /// every other case. It always returns true, even when SetLimitBrightMode fails.
        /// </summary>
        internal static bool SetColorSensorDemoMode(AppUIStatus status)
        {
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                int colorsensor = 0;
                VconfKeyUtil.GetVconfInt("db/art-app/color_sensor", out colorsensor);
                int useMode = 0;
                VconfKeyUtil.GetVconfInt("db/menu/support/use_mode", out useMode);
                if ((useMode == 1) && (colorsensor != 0))
                {
                    if (status == AppUIStatus.Navigation || status == AppUIStatus.FullScreen)
                    {
                        SetLimitBrightMode(1);
                    }
                    else
                    {
                        SetLimitBrightMode(0);
                    }
                }
                else
                {
                    SetLimitBrightMode(0);
                }
            }

            return true;
        }

        /// <summary>
        /// Passes onOff to the video enhancer unchanged; any non-zero return counts as failure.
        /// </summary>
        internal static bool SetLimitBrightMode(int onOff)
        {
            ArtLog.E(String.Format("Set limit bright mode : {0}", onOff));
            if (Tizen.TV.System.Videoenhancer.Videoenhancer.CsVeSetLimitBrightMode(onOff) != 0)
            {
                ArtLog.E("Fail to set limit bright mode");
                return false;
            }
            return true;
        }

        internal static void SetScreenManagerWind(bool value)
        {
            ArtLog.E(String.Format("SetScreenManagerWind. value : {0}", value));
            ScreenAPI.ScreenManagerSetWind(value);
        }

        /// <summary>
        /// Set by ReleaseMainScaler before the native call, so it reads true even when the release
        /// fails.
        /// </summary>
        public static bool IsMainScalerReleased { set; get; } = false;

        internal static bool ReleaseMainScaler()
        {
            IsMainScalerReleased = true;
            if (ScreenAPI.ScreenManagerReleaseMainScaler() < 0)
            {
                ArtLog.E("Fail to release MainScaler");
                return false;
            }
            ArtLog.E("ReleaseMainScaler");
            return true;
        }

        /// <summary>
        /// value is seeded with the 4-hour setting before the call; on failure it holds whatever
        /// the native call left there, and false is returned.
        /// </summary>
        internal static bool GetAmbientOfftimerSettingValue(out ScreenManagerAmbientOfftimerSettingValue value)
        {
            value = ScreenManagerAmbientOfftimerSettingValue.Offtimer_ILD_4_hours;
            if (ScreenAPI.ScreenManagerGetAmbientOfftimerSettingValue(ref value) < 0)
            {
                ArtLog.E("Fail to get AmbientOfftimerSettingValue");
                return false;
            }

            ArtLog.E(string.Format("AmbientOfftimerSettingValue : {0}", value));

            return true;
        }

        /// <summary>
        /// The sleep-after KPI is sent only when the native set succeeds.
        /// </summary>
        internal static bool SetAmbientOfftimerSettingValue(ScreenManagerAmbientOfftimerSettingValue value)
        {
            ArtLog.E(string.Format("SetAmbientOfftimerSettingValue : {0}", value));
            if (ScreenAPI.ScreenManagerSetAmbientOfftimerSettingValue(value) < 0)
            {
                ArtLog.E("Fail to set AmbientOfftimerSettingValue");
                return false;
            }
            KPILog.Instance.EV105_AMBIENT_SLEEPAFTER.SendKPILog(KPIServiceType.Ambient);
            return true;
        }

        /// <summary>
        /// Calls the screen manager's sensor-timer extension; only a negative result counts as
        /// failure.
        /// </summary>
        internal static bool ResetAmbientOfftimer()
        {
            if (ScreenAPI.ScreenManagerExtendSensorTimer() < 0)
            {
                ArtLog.E("Fail to set ScreenManagerExtendSensorTimer");
                return false;
            }
            return true;
        }

        internal static bool GetSuspendReason(ref ScreenManagerSensorType sensorType)
        {
            if (ScreenAPI.ScreenManagerGetSuspendReason(ref sensorType) < 0)
            {
                ArtLog.E("Fail to get LastSuspendReason");
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only when Deviced reports Ambient mode together with a mode type that has the Frame
        /// or Ambient bit set. For example, Ambient mode with a type that has neither bit gives
        /// false.
        /// </summary>
        internal static bool IsDevicedFullPowerMode()
        {
            bool isDevicedFullPowerMode = false;
            AmbientMode deviced_mode = Deviced.GetAmbientMode();
            AmbientModeType deviced_modeType = Deviced.GetAmbientModeType();

            if (deviced_mode == AmbientMode.Ambient && IsLifeStyleType(deviced_modeType))
                isDevicedFullPowerMode = true;

            ArtLog.E(string.Format("Deviced_AmbientMode : {0} , Deviced_AmbientModeType : {1} " +
                "=> isDevicedFullPowerMode : {2}", deviced_mode, deviced_modeType, isDevicedFullPowerMode));
            return isDevicedFullPowerMode;
        }

        /// <summary>
        /// The event payload is a JSON string with integer curstate, prevstate, prevtype and
        /// curtype fields, which are cast straight to their enums.
        /// </summary>
        private static void OnAmbientScreenStateChangedEvent(object sender, AmbientScreenStateChangedEventArgs arg)
        {
            ArtLog.E(string.Format("OnAmbientScreenStateChangedEvent. val : {0}", arg.strVal));
            JObject jEvent = JObject.Parse(arg.strVal.ToString());
            ScreenManagerAmbientScreenState curState = (ScreenManagerAmbientScreenState)Convert.ToInt32(jEvent["curstate"]);
            ScreenManagerAmbientScreenState prevState = (ScreenManagerAmbientScreenState)Convert.ToInt32(jEvent["prevstate"]);
            AmbientModeType prevAmbientModeType = (AmbientModeType)Convert.ToInt32(jEvent["prevtype"]);
            AmbientModeType curAmbientModeType = (AmbientModeType)Convert.ToInt32(jEvent["curtype"]);

            ArtLog.E("prev state : " + prevState.ToString() + ", cur state : " + curState.ToString());
            ArtLog.E("prev type : " + prevAmbientModeType.ToString() + ", cur type : " + curAmbientModeType.ToString());

            // Stored before the same-status check, so OnPowerStateChangeEvent sees the latest
            // state even when no event is forwarded.
            curAmbientScreenState = curState;

            // The event is forwarded only when the screen state or the mode type changed.
            // Listeners get AppUIStatus values for the states and the raw mode types.
            if (curState == prevState && prevAmbientModeType == curAmbientModeType)
            {
                ArtLog.E("don't need to send event. (same status)");
                return;
            }
            DataEventMessage dm = new DataEventMessage();
            dm.AddItem("prevstate", ConvertAmbientScreenState(prevState));
            dm.AddItem("curstate", ConvertAmbientScreenState(curState));
            dm.AddItem("prevtype", prevAmbientModeType);
            dm.AddItem("curtype", curAmbientModeType);
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.AmbientScreenStateChanged, dm), DataManager.GetMainContext());
            return;
        }

        /// <summary>
        /// Handles power and ambient mode transitions; the steps below are independent checks, so
        /// one event can trigger several of them.
        /// </summary>
        private static void OnPowerStateChangeEvent(object sender, PowerStateChangedEventArgs arg)
        {
            PowerState prevState = arg.PrevState;
            PowerState curState = arg.CurState;
            AmbientMode prevMode = arg.PrevMode;
            AmbientMode curMode = arg.CurMode;
            AmbientModeType ambientModeType = Deviced.GetAmbientModeType();
            // True only when the power state itself changed; a change of ambient mode alone leaves
            // it false.
            bool model_changed = (prevState != curState);
            ArtLog.E(string.Format("(power) {0} -> {1} (ambient) {2} -> {3}, (ambient type) {4}",
                        prevState, curState, prevMode, curMode, ambientModeType));

            if (model_changed)
            {
                if (curState == PowerState.Active)
                {
                    IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastWakeup());
                }
                else
                {
                    if (curState == PowerState.Standby)
                    {
                        IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastGoToStandby());
                    }

                    // Any change of power state to something other than Active re-arms the
                    // timeline post below.
                    isTimelinePosted = false;
                }
            }

            // Active to Standby while in a Frame mode type: the long-press power-off event is sent
            // unless the screen is in Suspend, and the booting keys are always released.
            if (prevState == PowerState.Active
                && curState == PowerState.Standby
                && IsFrameType(ambientModeType)
                )
            {
                AppUIStatus artUIStatus = GetUIStatus();
                ArtLog.E(string.Format("(power) {0} -> {1} (ambient) {2} -> {3}, (ambient type) {4}), (uistatus) {5}",
                    prevState, curState, prevMode, curMode, ambientModeType, artUIStatus.ToString()));

                if (artUIStatus != AppUIStatus.Suspend)
                {
                    ArtLog.E("Send longpress power off event");
                    DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.LongPressPowerOff), DataManager.GetMainContext());
                }

                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.UnGrabBootingKeys), DataManager.GetMainContext());
            }

            // In Ambient mode with a Frame type the off-timer is restarted, passing whether the
            // power state changed, and the booting keys are grabbed when the power is Active.
            if(curMode == AmbientMode.Ambient && IsFrameType(ambientModeType))
            {
                OffTimerControl.Instance.StartTimer(model_changed);

                if(curState == PowerState.Active)
                {
                    DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.GrabBootingKeys), DataManager.GetMainContext());
                }
            }

            // Posts the ambient timeline once per entry into Ambient mode with Active power.
            // Example: Standby/Ambient to Active/Ambient posts it and sets the flag; a later
            // Active/Ambient to Active/Ambient event neither posts it nor clears the flag.
            if(isTimelinePosted == false)
            {
                if(curMode == AmbientMode.Ambient &&
                    curState == PowerState.Active)
                {
                    if (!(prevMode == AmbientMode.Ambient && prevState == PowerState.Active))
                    {
                        ServerPostManager.Instance.RequestCommand(new ServerPostAmbientTimelineCommand());
                        isTimelinePosted = true;
                    }
                }
            }

            // Power-off KPIs apply only when power drops from Active to Standby out of Ambient
            // mode in a lifestyle mode type.
            if (prevState == PowerState.Active
                && curState == PowerState.Standby
                && prevMode == AmbientMode.Ambient
                && IsLifeStyleType(ambientModeType)
                )
            {
                // When power off case
                KPILog.Instance.EV001_FULLSCREEN_IN.BlackState = true;
                SendPowerOffKPI();

                // The content-play KPI is sent only when the last reported screen state was On.
                if(curAmbientScreenState == ScreenManagerAmbientScreenState.On)
                    KPILog.Instance.EV902_CONTENT_PLAY.SendKPILog(KPILogUtil.GetKPIServiceType());
            }
        }

        /// <summary>
        /// Maps the suspend reason from the screen manager to the KPI power-off mode string.
        /// </summary>
        private static void SendPowerOffKPI()
        {
            // Seeded with -1 and the return code is not checked, so if the call leaves reason
            // unchanged, the -1 case reports "remotelongpress". Any value outside the listed cases
            // leaves message null.
            ScreenManagerSensorType reason = (ScreenManagerSensorType)(-1);
            ScreenAPI.ScreenManagerGetSuspendReason(ref reason);

            string message = null;

            switch ((int)reason)
            {
                case 1:
                    message = "ble";
                    break;
                case 0:
                    message = "light";
                    break;
                case 3:
                    message = "motion";
                    break;
                case 2:
                    message = "timer";
                    break;
                case 4:
                    message = "tlog";
                    break;
                case -1:
                    message = "remotelongpress";
                    break;
                default:
                    ArtLog.I("default case");
                    break;
            }
            KPILog.Instance.EV002_POWER_OFF.Mode = message;
            KPILog.Instance.EV002_POWER_OFF.SendKPILog(KPIServiceType.Art);
        }

        /// <summary>
        /// The payload is JSON with type, activate and reason fields. activate == 1 sends
        /// ActivateUI and any other value sends DeactivateUI, with a message that may have no
        /// items.
        /// </summary>
        private static void OnLifestyleappWakeupChanged(object sender, LifestyleappWakeupEventArgs e)
        {
            ArtLog.E(string.Format("OnLifestyleappWakeupChanged Event. val : {0}", e.strVal));

            JObject jEvent = JObject.Parse(e.strVal.ToString());
            ScreenManagerLifestyleAppType type = (ScreenManagerLifestyleAppType)Convert.ToInt32(jEvent["type"]);
            int activate = Convert.ToInt32(jEvent["activate"]);
            string reason = Convert.ToString(jEvent["reason"]);

            ArtLog.E(string.Format("type : {0}, activate : {1}", type.ToString(), activate));

            DataEventMessage dm = new DataEventMessage();

            // Waking in the EditableTlog type tags the event as uneditable_tlog, sets the wind off
            // through DataAPI, makes sure the art boot file exists and records the BLE/Others tlog
            // content cycle.
            if (activate == 1 && type == ScreenManagerLifestyleAppType.EditableTlog)
            {
                dm.AddItem("type", "uneditable_tlog");

                // For F version. on tlog mode, when framescreen booting.
                DataAPI.SetScreenManagerWind(false);
                CreateArtBootFile();

                VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo(TlogEnterByTypes.BLE, TlogExitByTypes.Others));
            }
            else if (activate == 1 && type == ScreenManagerLifestyleAppType.Frame)
            {
                ArtLog.E("Hide frame black wind");
                SetScreenManagerWind(false);
            }
            else if(string.IsNullOrEmpty(reason) == false && reason == "routine")
            {
                ArtLog.E("Deactivate with Media home");
                dm.AddItem("type", "media_home");
            }

            DataEventManager.Instance.SendEvent(
                new DataEventArgs((activate == 1)
                                    ? DataEventType.ActivateUI : DataEventType.DeactivateUI, dm)
                                    , DataManager.GetMainContext());
        }

        /// <summary>
        /// Ignored while GetUIStatus reports None, which also covers any non-lifestyle mode type.
        /// The parsed type is only logged.
        /// </summary>
        private static void OnLifeStyleappShowBlackscreenChanged(object sender , LifestyleappShowBlackscreenEventArgs e)
        {
            ArtLog.E(string.Format("OnLifeStyleappShowBlackscreenChanged Event. val : {0}", e.strVal));
            var uiStatus = GetUIStatus();
            ArtLog.E(string.Format("UIStatus : {0} ", uiStatus));
            if (uiStatus == AppUIStatus.None)
            {
                ArtLog.E(" This Event is not handled at none state ");
                return;
            }

            JObject jEvent = JObject.Parse(e.strVal.ToString());
            ScreenManagerLifestyleAppType type = (ScreenManagerLifestyleAppType)Convert.ToInt32(jEvent["type"]);

            string lastContentType;

            VconfKeyUtil.GetVconfString("db/lifestyle/lastcontenttype", out lastContentType);

            ArtLog.E(string.Format("OnLifeStyleappShowBlackscreenChanged Event. val : {0} , type : {1} , last content type : {2}", e.strVal , type, lastContentType));

            // The null-conditional call makes a missing lastcontenttype value count as not tlog.
            if(lastContentType?.Equals("uneditable_tlog") == true)
            {
                VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo(TlogEnterByTypes.Mobile, TlogExitByTypes.BLE));
            }

            // Set before the full-screen check, so the wind is turned on even when no valid
            // full-screen info exists.
            SetScreenManagerWind(true);

            SaveFullScreen fullScreen;
            bool IsSideloadedState;
            if (DataFullScreen.Instance.GetValidFullScreenInfo(out fullScreen, out IsSideloadedState))
            {
                // Close BLE session when the content is ambient content.
                if (fullScreen.Content.IsAmbientContentType() == true)
                {
                    // Sent without the main context, unlike most events in this class.
                    DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.AmbientBLEOff, null));
                }
            }
        }

        /// <summary>
        /// Acts only when intVal is 0 and the screen is in FullScreen or Navigation; in every other
        /// case the event is dropped.
        /// </summary>
        private static void OnMobileDetectionStateChanged(object sender, MobileDetectionStateChangedEventArgs e)
        {
            var uiStatus = GetUIStatus();
            ArtLog.E(string.Format("UIStatus : {0} , MobileDetectionStateChangedEventArgs.intVal : {1}", uiStatus, e.intVal));

            if (e.intVal == 0)
            {
                if (uiStatus == AppUIStatus.FullScreen || uiStatus == AppUIStatus.Navigation)
                {
                    JObject jEvent = JObject.Parse(e.strVal?.ToString());
                    int type = Convert.ToInt32(jEvent["type"]);
                    DataEventMessage dm = new DataEventMessage();
                    // Payload type 4 tags the event as tlog; any other type sends MobileUndetected
                    // with an empty message.
                    if (type == 4)
                    {
                        dm.AddItem("type", "tlog");
                    }
                    DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.MobileUndetected, dm));
                }
            }
        }

        /// <summary>
        /// Only records "sensor" as the action for the content-play KPI; that KPI is sent
        /// elsewhere, for example on power off in OnPowerStateChangeEvent.
        /// </summary>
        private static void OnSensorWakeupChanged(object sender, AmbientappSensorWakeupEventArgs e)
        {
            ArtLog.I(string.Format("Sensor wakeup : {0}", e.value));
            KPILog.Instance.EV902_CONTENT_PLAY.ActionInfo = "sensor";
        }

        /// <summary>
        /// AmbientModeType is tested as bit flags, so a type carrying the Frame bit together with
        /// other bits still counts as Frame.
        /// </summary>
        private static bool IsFrameType(AmbientModeType type)
        {
            if ((type & AmbientModeType.Frame) != 0)
                return true;
            return false;
        }

        private static bool IsAmbientType(AmbientModeType type)
        {
            if ((type & AmbientModeType.Ambient) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// True when either the Frame or the Ambient bit is set; GetUIStatus,
        /// IsDevicedFullPowerMode and the power handler use it as the lifestyle-mode check.
        /// </summary>
        private static bool IsLifeStyleType(AmbientModeType type)
        {
            return IsFrameType(type) || IsAmbientType(type);
        }

        /// <summary>
        /// Only Brightness and Color produce a KPI; any other setting sends nothing here.
        /// </summary>
        private static void SendPictureSettingKPI(ScreenManagerAmbientPictureSetting mode, int value)
        {
            if (mode == ScreenManagerAmbientPictureSetting.Brightness)
            {
                KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.ScaleSelected = "brightness";
                KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.SendKPILog(KPIServiceType.Art);
            }
            else if (mode == ScreenManagerAmbientPictureSetting.Color)
            {
                KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.ScaleSelected = "colortone";
                KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.SendKPILog(KPIServiceType.Art);
            }
        }

        /// <summary>
        /// Null until IsExistFrameTVFlag has had one successful query; after that it holds that
        /// query's answer.
        /// </summary>
        private static bool? isExistFrameFlag = null;

        /// <summary>
        /// Guards the ambient timeline post in OnPowerStateChangeEvent; it is cleared when the
        /// power state changes to something other than Active.
        /// </summary>
        private static bool isTimelinePosted = false;
        /// <summary>
        /// Updated only by OnAmbientScreenStateChangedEvent; until the first such event it holds
        /// the enum's default value.
        /// </summary>
        private static ScreenManagerAmbientScreenState curAmbientScreenState;

        /// <summary>
        /// A pending picture type that UpdateAmbientScreenPictureType uses when called without a
        /// type and clears after every attempt; Invalid means nothing is pending.
        /// </summary>
        public static ScreenManagerAmbientScreenPictureType LastSavedPictureType
        {
            get;
            set;
        } = ScreenManagerAmbientScreenPictureType.Invalid;
    }
}
