/*
 * Builds and holds one BasicInfo record describing the device for the calibration app, and answers
 * product-type questions from it. Initialize fills it in four guarded stages:
 * feature-configuration keys, system strings, calibration durations split from a fixed string, and
 * then a fresh BasicInfo that combines those three with values from picture-quality,
 * calibration-data and AVOC calls. Each stage catches and logs its own failure, so later stages
 * run on whatever the earlier ones managed to set. IsLFD, IsMonitor and IsProfessionalMonitor
 * answer from the cached fmsInfo. SetMgaTargetInfo and GetMgaTargetInfoGroup work on the record
 * that Initialize leaves in place.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using Tizen.TV.System.Config;
using EzcalApp.Models;
using EzcalApp.Controls;
using EzcalApp.Helpers;
using EzcalApp.ExternalLib.AVOC;
using static EzcalApp.Configs.Enums;

namespace EzcalApp.Managers
{
    class BasicInfoManager : Singleton<BasicInfoManager>
    {
        /// <summary>
        /// Initialize replaces this property with a new object at its end, so code elsewhere that
        /// kept the earlier instance does not see the final values.
        /// </summary>
        public BasicInfo BasicInfo { get; set; } = new BasicInfo();
        public object EzCal_Arg { get; private set; }

        public BasicInfoManager()
        {
            Error("BasicInfoManager created");
            BasicInfo = new BasicInfo();
        }

        /// <summary>
        /// Gets the camera capture size through a vconf key: it writes "none" to the key, runs the
        /// AVOC command, then reads the key back. It returns 0 when the key cannot be written, the
        /// read fails, the text is empty or still "none", or anything throws. Otherwise
        /// CommonHelper.ToInt16 converts the text and the result is returned as an int.
        /// </summary>
        private int GetCameraCaptureSize()
        {
            try
            {
                // AVOCMasterValue_s is a struct declared without new, so C# requires every field
                // to be assigned before the value can be passed to the AVOC call.
                AVOCMasterValue_s s_value;
                s_value.arg1 = 0;
                s_value.arg2 = 0;
                s_value.arg3 = 0;
                s_value.args = null;

                // Writing "none" first means an unchanged key reads as failure, and a value left
                // over from an earlier call is not returned.
                if (!VconfHelper.SetVconfString("memory/ezcal/materValue", "none"))
                {
                    Error("Fail to init vconf string. use dummy data");
                    return 0;
                }
                // The return of this call is not checked; success is judged only by what the vconf
                // key holds afterwards.
                AVOCControl.avoc_set_master_value(((int)EZCALopt_e.SET_AVOCCMD_GET_IP_CHANNEL_SEL), s_value);

                string ipValue_str;
                if (VconfHelper.GetVconfString("memory/ezcal/materValue", "none", out ipValue_str) == false
                    || (ipValue_str == null || ipValue_str.Length == 0) || ipValue_str == "none")
                {
                    Error("Fail to GetCameraCaptureSize from factorys. use dummy data");
                    return 0;
                }
                return CommonHelper.ToInt16(ipValue_str);
            }
            catch (Exception e)
            {
                Error($"Fail to GetCameraCaptureSize. err: {e}");
                return 0;
            }
        }

        /// <summary>
        /// Returns 0 for any device that is not a professional monitor, without calling AVOC.
        /// Otherwise it returns arg1 of the master value read for the OSD range command, or 0 if
        /// that read throws.
        /// </summary>
        private int GetOSDRangeIndex()
        {
            if (!IsProfessionalMonitor())
            {
                return 0;
            }

            try
            {
                AVOCMasterValue_s s_value;
                AVOCControl.avoc_get_master_value(((int)EZCALopt_e.SET_AVOCCMD_SET_OSD_RANGE_INDEX), out s_value);
                return s_value.arg1;
            }
            catch (Exception e)
            {
                Error("Fail GetOSDRangeIndex. err : " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// BasicInfo를 만든다.
        ///    사용하는 정보
        ///    -fms : 벤더들이 TV에 value를 넣기 위해 정한 키값
        ///    -systeminfo : 시스템에 담고있는 데이터
        ///    -그 외 : 사용에 필요한 값들
        /// </summary>
        public void Initialize()
        {
            // Initialize fmsInfo
            try
            {
                // Each feature key is read separately, but one throwing read or cast drops the
                // whole FmsInfo, and fmsInfo keeps whatever it held before. calibrationTime is not
                // read from a key; it is fixed to "30_900_900_900" for the calibrationTimeInfo
                // stage to split.
                BasicInfo.fmsInfo = new FmsInfo()
                {
                    isSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/ezcal.intelligent_calibration.support"),
                    ezcalMode = (FMS_ENUM_EZCAL_MODE)system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.ezcalmode"),
                    supportPictureMode = (FMS_ENUM_SUPPORT_PICTURE_MODE)system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.support_picture_mode"),
                    guideViewType = (FMS_ENUM_GUIDE_VIEW_TYPE)system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.guide_view_type"),
                    completeMovieType = (FMS_ENUM_COMPLETE_MOVIE_TYPE)system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.complete_movie_type"),
                    calibrationPatternType = (FMS_ENUM_CALIBRATION_PATTERN_TYPE)system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.pattern_type"),
                    isUseJsonCameraCalData = system_info.GetCustomBoolean("com.quavilor/featureconf/ezcal.intelligent_calibration.use_jason_camera_cal_data"),
                    isMedicalSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/ezcal.intelligent_calibration.medical_support"),

                    isMonitorSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support"),
                    isProfessionalMonitorSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.professional_monitor"),
                    is32WbSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.32p_white_balance_support"),
                    gammaRange = (FMS_GAMMA_RANGE)system_info.GetCustomInt("com.quavilor/featureconf/product.gamma_range"),
                    calibrationTime = "30_900_900_900",

                    panelWidth = system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_width"),
                    panelHeight = system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height"),
                    osdWidth = system_info.GetCustomInt("com.quavilor/featureconf/product.osd_resolution_width"),
                    osdHeight = system_info.GetCustomInt("com.quavilor/featureconf/product.osd_resolution_height"),
                    backlightMax = system_info.GetCustomInt("com.quavilor/featureconf/setting.menuitem.backlight.max"),

                    productType = (FMS_ENUM_PRODUCT_TYPE)system_info.GetCustomInt("com.quavilor/featureconf/product.product_type"),
                    supportColorSpace = system_info.GetCustomString("com.quavilor/featureconf/ezcal.intelligent_calibration.support_color_space"),
                    targetColorGroup = (FMS_ENUM_TARGET_COLOR_GROUP)system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.target_color_group"),
                    minLuminance = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.luminance_min"),
                    maxLuminance = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.max_luminance"),
                    defaultLuminance = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.default_luminance"),
                    luminanceInterval = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration_luminance_interval"),
                    gammaMin = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.gamma_min"),
                    gammaMax = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.gamma_max"),
                    gammaDefault = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.gamma_default"),
                    gammaInterval = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.gamma_interval"),
                    colorTemperatureMin = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature_min"),
                    colorTemperatureMax = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature_max"),
                    colorTemperatureDefault = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature_default"),
                    colorTemperatureInterval = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature_interval"),
                    colorTemperatureRecommendLumiIndex = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.color_temperature.recommand_lumi_index"),
                    luminanceChangeDelay = system_info.GetCustomInt("com.quavilor/featureconf/ezcal.intelligent_calibration.luminance_change_delay")
                };
            }
            catch
            {
                Error("Fail to get fmsInfo");
            }

            // Initialize systemInfo
            try
            {
                // A missing or empty locale is stored as "None", so a failed lookup still gives a
                // non-empty localset.
                string localset = system_info.GetString(SystemInfoKeye.LocaleCountry);
                if (localset == null || localset.Equals(""))
                {
                    localset = "None";
                }
                BasicInfo.systemInfo = new Models.SystemInfo()
                {
                    swVersion = system_info.GetString(SystemInfoKeye.TizenVersion),
                    tizenVersion = system_info.GetString(SystemInfoKeye.TizenVersionName),
                    platform = system_info.GetString(SystemInfoKeye.TizenPlatformVersion),
                    model = system_info.GetString(SystemInfoKeye.Model),
                    productCodeBom = system_info.GetString(SystemInfoKeye.ProductCodeBom),
                    build = system_info.GetString(SystemInfoKeye.BuildNumber),
                    localset = localset
                };

            }
            catch
            {
                Error("Fail get systemInfo");
            }

            // Initialize calibrationTimeInfo
            try
            {
                // Splitting "30_900_900_900" on '_' gives four parts, so basic becomes 30 and pro,
                // pro2 and custom each become 900. If there are fewer than four parts, or fmsInfo
                // is null, the code throws; the catch below handles it and calibrationTimeInfo
                // keeps its earlier value.
                string[] calibrationTime = BasicInfo.fmsInfo.calibrationTime.Split('_');
                BasicInfo.calibrationTimeInfo = new CalibrationTimeInfo()
                {
                    basic = CommonHelper.ToInt16(calibrationTime[0]),
                    pro = CommonHelper.ToInt16(calibrationTime[1]),
                    pro2 = CommonHelper.ToInt16(calibrationTime[3]),
                    custom = CommonHelper.ToInt16(calibrationTime[2])
                };
            }
            catch
            {
                // The ?. operator keeps the log line itself from throwing when the feature stage
                // left fmsInfo null.
                Error("Fail get calibrationTimeInfo from FMS Info. fmsValue: " + BasicInfo.fmsInfo?.calibrationTime);
            }

            // Initialize basicInfo
            try
            {
                // If any query in this block throws, the assignment below never happens and
                // BasicInfo remains the instance filled by the earlier stages.
                PictureQulityControl pictureQulityControl = new PictureQulityControl();
                // The object initializer runs before the property is reassigned, so IsLFD and
                // GetOSDRangeIndex still read fmsInfo from the current instance. LFD products get
                // an RGB gain range of 0 to 255 with default 128; all other products get -50 to 50
                // with default 0. Only LFD is marked as supporting colour temperature. Fields not
                // listed here, such as mgaTargetInfo, start at the new object's defaults, so a
                // value stored earlier is not carried over.
                BasicInfo = new BasicInfo()
                {
                    fmsInfo = BasicInfo.fmsInfo,
                    systemInfo = BasicInfo.systemInfo,
                    calibrationTimeInfo = BasicInfo.calibrationTimeInfo,
                    colorSensorInfo = pictureQulityControl.GetColorSensorInfo(),
                    mgaTargetType = pictureQulityControl.GetMgaTargetType(),
                    wcrIndex = pictureQulityControl.GetWCRIndex(),
                    cameraCaptureSize = GetCameraCaptureSize(),
                    rgbGainMin = IsLFD() ? 0 : -50,
                    rgbGainMax = IsLFD() ? 255 : 50,
                    rgbGainDefault = IsLFD() ? 128 : 0,
                    defaultTargetxyY = CalibraionDataControl.GetInstance().GetDefaultTargetxyY(),
                    isSupportColorTemperture = IsLFD() ? true : false,
                    osdRangeIndex = GetOSDRangeIndex()
                };
            }
            catch
            {
                Error("Fail to get BasicInfo");
            }
            // Runs outside the guarded stages, on whichever instance is in place after them.
            BasicInfo.Dump();
        }

        /// <summary>
        /// Stores the reference as given and logs it. A later Initialize call replaces BasicInfo
        /// and drops this value.
        /// </summary>
        public void SetMgaTargetInfo(MgaTargetInfo mgaTargetInfo)
        {
            Error($"SetMgaTargetInfo");

            BasicInfo.mgaTargetInfo = mgaTargetInfo;
            BasicInfo.mgaTargetInfo.Dump();
        }

        /// <summary>
        /// Returns the group whose mgatarget equals the device's mgaTargetType. With no match, it
        /// falls back to the fourth entry if the list has at least four entries, and to null
        /// otherwise. For example, five groups with no match return list[3], and three groups
        /// return null. A null mgaTargetInfo or an empty list returns null at once.
        /// </summary>
        public MgaTargetGroup GetMgaTargetInfoGroup()
        {
            if((BasicInfo.mgaTargetInfo == null) || (BasicInfo.mgaTargetInfo.list.Length == 0))
            {
                return null;
            }

            foreach (MgaTargetGroup group in BasicInfo.mgaTargetInfo.list)
            {
                if (group.mgatarget == BasicInfo.mgaTargetType)
                {
                    return group;
                }
            }

            if (BasicInfo.mgaTargetInfo.list.Length <= 3)
            {
                return null;
            }
            else
                return BasicInfo.mgaTargetInfo.list[3];
        }

        /// <summary>
        /// Feature Mnaager에서 data를 읽어야 함
        /// GetCustomBoolean
        /// </summary>
        public bool ReadFmsBoolData(string fmsKey)
        {
            // Reads the key live on each call, not from the values Initialize cached in fmsInfo.
            return system_info.GetCustomBoolean(fmsKey);
        }

        /// <summary>
        /// Feature Mnaager에서 data를 읽어야 함
        /// GetCustomInt
        /// </summary>
        public int ReadFmsIntData(string fmsKey)
        {
            // Same live read as the boolean version, for integer keys.
            return system_info.GetCustomInt(fmsKey);
        }

        /// <summary>
        /// Feature Mnaager에서 data를 읽어야 함
        /// GetCustomString
        /// </summary>
        public string ReadFmsStringData(string fmsKey)
        {
            // Same live read, for string keys.
            return system_info.GetCustomString(fmsKey);
        }

        /// <summary>
        /// True only when the cached product type is LFD. Initialize uses it to choose the RGB gain
        /// range and the colour-temperature support.
        /// </summary>
        public bool IsLFD()
        {
            if (BasicInfo.fmsInfo.productType != FMS_ENUM_PRODUCT_TYPE.LFD)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the flag cached by Initialize, not a fresh read of the key.
        /// </summary>
        public bool IsMonitor()
        {
            return BasicInfo.fmsInfo.isMonitorSupport;
        }

        /// <summary>
        /// Also decides whether GetOSDRangeIndex reads from AVOC or returns 0.
        /// </summary>
        public bool IsProfessionalMonitor()
        {
            return BasicInfo.fmsInfo.isProfessionalMonitorSupport;
        }
    }
}
