/*
 * Exposes device capabilities and settings as static properties, reading them from system info
 * custom keys, vconf keys and the config adapter. Most properties read their source on first
 * access, keep the result in a nullable field and return that field afterwards. If the read
 * throws, they log and return a fixed fallback without storing it, so the next access retries.
 * IsTVPlusSupport and CSFSAppID store their fallback instead, IsHomeInFull and
 * IsAndroidServiceProviderPass read afresh on each access, and IsAirPlaySupportedInMV combines two
 * of the cached properties. Callers therefore see a stable value once a read succeeds.
 */
using System;
using System.Text;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.Common
{
    public static class SOSConfig
    {
        /// <summary>
        /// Each nullable field here caches one property: null means no successful read has happened
        /// yet, and once the field is set, the property returns it without touching its source
        /// again.
        /// </summary>
        private static bool? existTuner = null;
        private static readonly string VDFMS_MLED_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/4hdmi_multiview.support"; // tv
        private static bool? isMLEDMultiviewSupport = null;
        private static string FMS_TV_HDMI_SEPARATION_SUPPORT = "com.quavilor/featureconf/multiview.tv_hdmi_seperation_support";
        private static bool? isTvHdmiSeparationSupport = null;
        private static string VCONF_TVPLUS_CHANNEL_COUNT = "db/mw/number_of_virtualservices";
        private static bool? isTVPlusSupport = null;
        private static string FMS_MULTIVIEW_APPS_SUPPOT_POSITION = "com.quavilor/featureconf/multiview.apps_support_position";
        /// <summary>
        /// AppsSupportPosition casts the raw feature integer straight to this type, so an integer
        /// outside 0 to 3 arrives as an undefined member, not None, and compares unequal to all
        /// four names.
        /// </summary>
        public enum AppsSupportPositionType
        {
            /// <summary>
            /// MultiView는 제공되지만, Apps가 support 되지 않는 model 경우
            /// </summary>
            None = 0,
            
            /// <summary>
            /// MultiView에서 Apps가 지원되는 경우
            /// </summary>
            All = 1,

            /// <summary>
            /// 2 Screen 중 Apps가 왼쪽에 support 되는 경우
            /// </summary>
            Left = 2,

            /// <summary>
            /// 2 Screen 중 Apps가 오른쪽에 support 되는 경우
            /// </summary>
            Right = 3
        };
        private static AppsSupportPositionType? appsSupportPosition = null;
        private static string FMS_MULTIVIEW_DUALSOUND_SUPPORT = "com.quavilor/featureconf/multiview.dualsound";
        private static bool? isDualSoundSupport = null;

        /// <summary>
        /// True when the system reports at least one tuner: a count of 2 caches true, while 0 or a
        /// negative count caches false.
        /// </summary>
        public static bool ExistTuner
        {
            get
            {
                if (!existTuner.HasValue)
                {
                    try
                    {
                        int numberOfTuner = FSSystemProperty.NumberOfTuner;
                        if (numberOfTuner > 0)
                        {
                            existTuner = true;
                        }
                        else
                        {
                            existTuner = false;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to get 'NumberOfTuner'. error " + e.Message);
                        // The false fallback is not stored, so the next access asks for the tuner
                        // count again.
                        return false;
                    }
                }

                // Runs on every access, cached or not, and reads the tuner count again outside the
                // try block only to put it in the log.
                FSLogger.Error($"NumberOfTuner : [{FSSystemProperty.NumberOfTuner}]");
                return existTuner.Value;
            }
        }

        /// <summary>
        /// Same read-once pattern with a false fallback that is not stored; the log line after the
        /// block runs on every access.
        /// </summary>
        internal static bool IsSupportMLEDMultiview
        {
            get
            {
                if (!isMLEDMultiviewSupport.HasValue)
                {
                    // Care Multiview 2.0
                    try
                    {
                        isMLEDMultiviewSupport = system_info.GetCustomBoolean(VDFMS_MLED_MULTIVIEW_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to get '{VDFMS_MLED_MULTIVIEW_SUPPORT}'. error {e.Message}");
                        return false;
                    }
                }

                FSLogger.Error($"{VDFMS_MLED_MULTIVIEW_SUPPORT} is {isMLEDMultiviewSupport}");
                return isMLEDMultiviewSupport.Value;
            }
        }

        /// <summary>
        /// Read once from the custom boolean key; a failure returns false without storing it, so
        /// the key is tried again on the next access.
        /// </summary>
        public static bool IsTvHdmiSeparationSupport
        {
            get
            {
                if (isTvHdmiSeparationSupport == null)
                {
                    try
                    {
                        isTvHdmiSeparationSupport = system_info.GetCustomBoolean(FMS_TV_HDMI_SEPARATION_SUPPORT);
                        FSLogger.Error($"Get '{FMS_TV_HDMI_SEPARATION_SUPPORT}'. value {isTvHdmiSeparationSupport}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to get '{FMS_TV_HDMI_SEPARATION_SUPPORT}'. error {e.Message}");
                        return false;
                    }
                }

                return isTvHdmiSeparationSupport.Value;
            }
        }

        /// <summary>
        /// True when the vconf count is positive: 0 gives false and 12 gives true. Unlike the other
        /// flags, a failed read stores false, so the key is never read again after an exception.
        /// </summary>
        internal static bool IsTVPlusSupport
        {
            get
            {
                if (isTVPlusSupport == null)
                {
                    try
                    {
                        var valueKey = 0;
                        Vconf.GetInt(VCONF_TVPLUS_CHANNEL_COUNT, out valueKey);
                        FSLogger.Error($"{VCONF_TVPLUS_CHANNEL_COUNT}:[{valueKey}]");

                        isTVPlusSupport = (valueKey > 0) ? true : false;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Fail to get " + VCONF_TVPLUS_CHANNEL_COUNT + ".  error:[" + e.Message + "]");
                        isTVPlusSupport = false;
                    }
                }

                return isTVPlusSupport.Value;
            }
        }

        public static AppsSupportPositionType AppsSupportPosition
        {
            get
            {
                if (appsSupportPosition == null)
                {
                    try
                    {
                        appsSupportPosition = (AppsSupportPositionType)system_info.GetCustomInt(FMS_MULTIVIEW_APPS_SUPPOT_POSITION);
                        FSLogger.Error($"Get '{FMS_MULTIVIEW_APPS_SUPPOT_POSITION}'. value {appsSupportPosition}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to get '{FMS_MULTIVIEW_APPS_SUPPOT_POSITION}'. error {e.Message}");
                        // None is returned without storing it; since None is not Left,
                        // IsAirPlaySupportedInMV can still report true after this failure.
                        return AppsSupportPositionType.None;
                    }
                }

                return appsSupportPosition.Value;
            }
        }

        public static bool IsDualSoundSupport
        {
            get
            {
                if (isDualSoundSupport == null)
                {
                    try
                    {
                        isDualSoundSupport = system_info.GetCustomBoolean(FMS_MULTIVIEW_DUALSOUND_SUPPORT);
                        FSLogger.Error($"Get '{FMS_MULTIVIEW_DUALSOUND_SUPPORT}'. value {isDualSoundSupport}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to get '{FMS_MULTIVIEW_DUALSOUND_SUPPORT}'. error {e.Message}");
                        // The fallback here is true, the opposite of the other boolean flags, and
                        // it is not stored, so the key is retried on the next access.
                        return true;
                    }
                }

                return isDualSoundSupport.Value;
            }
        }

        /// <summary>
        /// True only when apps are not restricted to the left screen and dual sound is supported:
        /// Right with dual sound gives true, Left gives false whatever the sound flag, and All
        /// without dual sound gives false. If both underlying reads fail, the fallbacks None and
        /// true combine to give true.
        /// </summary>
        public static bool IsAirPlaySupportedInMV
        {
            get
            {
                FSLogger.Info($"[AP:{AppsSupportPosition}|DS:{IsDualSoundSupport}]");
                return AppsSupportPosition != AppsSupportPositionType.Left && IsDualSoundSupport;
            }
        }

        private static string FMS_GAME_BAR_SUPPORT = "com.quavilor/featureconf/game_bar.support";
        private static bool? isGameBarSupport = null;

        /// <summary>
        /// Read-once boolean with a false fallback that is not stored.
        /// </summary>
        public static bool IsGameBarSupport
        {
            get
            {
                if (isGameBarSupport == null)
                {
                    try
                    {
                        isGameBarSupport = system_info.GetCustomBoolean(FMS_GAME_BAR_SUPPORT);
                        FSLogger.Error($"Get '{FMS_GAME_BAR_SUPPORT}'. value {isGameBarSupport}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to get '{FMS_GAME_BAR_SUPPORT}'. error {e.Message}");
                        return false;
                    }
                }

                return isGameBarSupport.Value;
            }
        }


        private static string FMS_NUM_OF_SIMULTANEOUS_SUPPORTED_HDMI = "com.quavilor/featureconf/soc.num_of_simultaneous_supported_hdmi_rx";
        private static int? numOfSimultaneousSupportedHDMI = null;

        /// <summary>
        /// Read-once integer; a failed read returns 0 without storing it, which callers see the
        /// same as a reported count of zero.
        /// </summary>
        public static int NumOfSimultaneousSupportedHDMI
        {
            get
            {
                if (numOfSimultaneousSupportedHDMI == null)
                {
                    try
                    {
                        numOfSimultaneousSupportedHDMI = system_info.GetCustomInt(FMS_NUM_OF_SIMULTANEOUS_SUPPORTED_HDMI);
                        FSLogger.Error($"Get '{FMS_NUM_OF_SIMULTANEOUS_SUPPORTED_HDMI}'. value {numOfSimultaneousSupportedHDMI}");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to get '{FMS_NUM_OF_SIMULTANEOUS_SUPPORTED_HDMI}'. error {e.Message}");
                        return 0;
                    }
                }

                return numOfSimultaneousSupportedHDMI.Value;
            }
        }
        private static readonly string VCONF_FIRSTSCREEN_APPID  = "db/first_screen/type";
        private static string csfsAppID = null;


        public static string CSFSAppID
        {
            get
            {
                // Tests for null or empty rather than just null, so an empty string from vconf is
                // re-read on every access, while a non-empty value or the fallback below is kept.
                if (string.IsNullOrEmpty(csfsAppID))
                {
                    try
                    {
                        csfsAppID = Vconf.GetString(VCONF_FIRSTSCREEN_APPID);
                        FSLogger.CheckTime("[MVP] Get CSFS_APPID " + csfsAppID);
                    }
                    catch (Exception e)
                    {
                        FSLogger.CheckTime("[MVP] Fail to get CSFS Vconf err = " + e.Message);
                        // Stores a built-in default id, so after one failed read the vconf key is
                        // not consulted again.
                        csfsAppID = "com.quavilor.tv.csfs";
                    }

                }
                return csfsAppID;
            }
        }

        /// <summary>
        /// Not cached: both config values are read on every access. True only when the screen
        /// status is 1 and the home config string is exactly "full": status 1 with "full" gives
        /// true, status 0 or any other string gives false, and an exception from either read gives
        /// false.
        /// </summary>
        public static bool IsHomeInFull
        {
            get
            {
                bool isHomeInFull = false;
                try
                {
                    string path;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HomeFscreenType, out path);
                    int screenStatus;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ScreenStatus, out screenStatus);
                    isHomeInFull = screenStatus == 1 && path == "full";
                    FSLogger.Info($"[MVP] HomeInFull? ({path}|{screenStatus}):{isHomeInFull}");
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] Exception: " + e.Message);
                }

                return isHomeInFull;
            }
        }

        public enum MV4KScreenPosition
        {
            NONE = 0,            // 4K 멀티뷰가 만들어 질 수 없는 모델
            ALL = 1,             // 4 Screen 중 Left 1st에 4K가 diplay 되는 경우
            TWOSCREEN_RIGHT = 2, // 2 Screen 중 Right에 4K가 diplay 되는 경우
            TWOSCREEN_LEFT = 3,  // 2 Screen 중 Left에 4K가 diplay 되는 경우
        }

        private static readonly String VDFMS_MULTIVIEW_4K_SCREEN_POSITION = "com.quavilor/featureconf/multiview.4k_screen_position";
        private static MV4KScreenPosition? mv4KSupportPosition = null;
        internal static MV4KScreenPosition MV4KSupportPosition
        {
            get
            {
                if (!mv4KSupportPosition.HasValue)
                {
                    // Care Multiview 2.0
                    try
                    {
                        // The raw integer is cast directly, so a value outside 0 to 3 becomes an
                        // undefined member; a failed read returns NONE without storing it, and the
                        // value is logged on every access.
                        mv4KSupportPosition = (MV4KScreenPosition)system_info.GetCustomInt(VDFMS_MULTIVIEW_4K_SCREEN_POSITION);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"[MVP] Fail to get '{VDFMS_MULTIVIEW_4K_SCREEN_POSITION}'. error {e.Message}");
                        return MV4KScreenPosition.NONE;
                    }
                }

                FSLogger.Error($"[MVP] {VDFMS_MULTIVIEW_4K_SCREEN_POSITION} is {mv4KSupportPosition.ToString()}");
                return mv4KSupportPosition.Value;
            }
        }

        // Android Service Provider를 통과하여야 ATV에 접근하여 icon과 app을 받아올 수 있기 때문에 관련 동작이 실행되기 전에 이 값을 체크한다.
        private const string VCONF_ANDROID_SERVICE_PROVIDER_STATUS = "db/cncontentbrowser/mango_register";
        private const string AUTH_STATUS = "authStatus";

        /// <summary>
        /// Not cached: the vconf value is read and parsed on every access. It passes only when the
        /// value parses as a JSON object whose authStatus renders as the text "1"; a read failure,
        /// an empty value or a parse failure gives false.
        /// </summary>
        public static bool IsAndroidServiceProviderPass
        {
            get
            {
                string vconfJsonString = String.Empty;
                try
                {
                    vconfJsonString = Vconf.GetString(VCONF_ANDROID_SERVICE_PROVIDER_STATUS);
                }
                catch (Exception)
                {
                    FSLogger.Error("Fail to get db/cncontentbrowser/mango_register");
                    return false;
                }

                if (string.IsNullOrEmpty(vconfJsonString))
                {
                    FSLogger.Error("db/cncontentbrowser/mango_register's value is null or empty.");
                    return false;
                }

                try
                {
                    JObject json = JObject.Parse(vconfJsonString);

                    // A missing authStatus makes the indexer return null, so ToString throws and
                    // the catch below returns false. A JSON number 1 renders as "1" just like the
                    // string "1", so {"authStatus":1} and {"authStatus":"1"} both pass, while "0"
                    // fails.
                    string authStatus = (json[AUTH_STATUS]).ToString();
                    FSLogger.Error("authStatus : " + authStatus);

                    if (!String.IsNullOrEmpty(authStatus) && authStatus == "1")
                    {
                        FSLogger.Info("Android Auth Status pass");
                        return true;
                    }
                    else
                    {
                        FSLogger.Info("Android Auth Status fail or status is empty");
                        return false;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Fail to parse json. error:[" + e.Message + "]");
                    return false;
                }
            }
        }
    }
}
