/*
 * Reads product feature flags and values from the TV's custom system-info keys and turns them into
 * yes/no or numeric answers for the rest of the app. Every public query goes through one of three
 * private getters. Each getter reads its key anew on every call, logs the value, and on any
 * exception returns false, 0 or an empty string, so a failed read looks like an unsupported
 * feature. A few queries combine keys or read another source: far-field support also counts an
 * active pass-through, the rotating screen needs the rotator without the rotation accessory, and
 * the Luxo model check reads the build model name.
 */
using System;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using Tizen.TV.VoiceAppConfig;
using com.quavilor.tv.VoiceInstant.Common;

namespace com.quavilor.tv.VoiceInstant.Control
{
    class FMSInfoControl
    {
        /// <summary>
        /// Feature keys passed to system_info; each is read only through GetBool, GetInt or
        /// GetString.
        /// </summary>
        private static readonly string THEWALL_SUPPORT = "com.quavilor/featureconf/the_wall_support";
        private static readonly string THEWALL_VERSION = "com.quavilor/featureconf/the_wall_version";
        private static readonly string DISPLAY_ROTATOR_SUPPORT = "com.quavilor/featureconf/display_rotator_supported";
        private static readonly string ROTATION_ACCESSORY_SUPPORT = "com.quavilor/featureconf/product.rotation_accessory_support";
        private static readonly string PROJECTOR_SUPPORT = "com.quavilor/featureconf/projector_feature_support";
        private static readonly string AMBIENT_SCREEN_SUPPORT = "com.quavilor/featureconf/ambient_screen_support";
        private static readonly string FARFIELD_TYPE = "com.quavilor/featureconf/voice.voice_recognition_far_field_type";
        private static readonly string MONITOR_SUPPORT = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        private static readonly string PRODUCT_NAME = "com.quavilor/featureconf/product.device_sid";
        private static readonly string PASSTHRU_SUPPORT = "com.quavilor/featureconf/voice.farfield_passthru_support";
        private static readonly string FRAMETV_SUPPORT = "com.quavilor/featureconf/frame_tv";
        private static readonly string SERIFTV_SUPPORT = "com.quavilor/featureconf/serif_tv";
        private static readonly string MIC_TYPE = "com.quavilor/featureconf/recorder.microphone_type";
        private static readonly string CN_AI_SERVICE_SUPPORT = "com.quavilor/featureconf/cn_ai_service_supported";
        private static readonly string SC_TYPE = "com.quavilor/featureconf/sc_type";
        private static readonly string LUXO_SUPPORT = "com.quavilor/featureconf/luxo.lighthome_support";


        public static bool IsSupportAmbient()
        {
            return GetBool(AMBIENT_SCREEN_SUPPORT);
        }

        /// <summary>
        /// Any microphone type above zero counts as a built-in mic; 0, which is also the getter's
        /// fallback, and negative values do not.
        /// </summary>
        public static bool IsTVBuiltInMicSupported()
        {
            if(GetInt(MIC_TYPE) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for far-field type 1 or higher, or when CommonFunc reports pass-through active even
        /// if the type is 0.
        /// </summary>
        public static bool IsSupportFarfield()
        {
            if(GetInt(FARFIELD_TYPE) > 0 || CommonFunc.IsPassthruActivated())
            {
                return true;
            }
            return false;
        }

        public static int FarFieldType()
        {
            return GetInt(FARFIELD_TYPE);
        }

        /// <summary>
        /// Needs far-field type 2 or higher: type 1 makes IsSupportFarfield true but this false.
        /// </summary>
        public static bool IsSupportBuiltInMic()
        {
            if(GetInt(FARFIELD_TYPE) >= 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both keys must agree: rotator true with accessory false gives true, while rotator true
        /// with accessory true gives false.
        /// </summary>
        public static bool IsSupportSero()
        {
            if(GetBool(DISPLAY_ROTATOR_SUPPORT) && !GetBool(ROTATION_ACCESSORY_SUPPORT))
             {
                return true;
             }
             return false;
        }

        public static bool IsSupportTheWall()
        {
            return GetBool(THEWALL_SUPPORT);
        }

        public static int GetWallVersion()
        {
            return GetInt(THEWALL_VERSION);
        }

        public static bool IsSupportProjector()
        {
            return GetBool(PROJECTOR_SUPPORT);
        }

        public static bool IsSupportLuxo()
        {
            return GetBool(LUXO_SUPPORT);
        }

        /// <summary>
        /// Matches a substring of the build model from system settings rather than a feature key; a
        /// null model gives false.
        /// </summary>
        public static bool IsLuxoModel()
        {
            string value = null;
            SystemSettings.GetValueString(SystemSettingsKey.TizenInformationBuildModel, out value);
            if(value != null && value.Contains("KANTSU2E_PJT_FHD"))
            {
                return true;
            }
            return false;
        }

        public static bool IsSupportMonitor()
        {
            return GetBool(MONITOR_SUPPORT);
        }

        public static bool IsChinaAIMode()
        {
            return GetBool(CN_AI_SERVICE_SUPPORT);
        }

        public static string GetDeviceName()
        {
            return GetString(PRODUCT_NAME);
        }

        public static bool IsSupportPassThru()
        {
            return GetBool(PASSTHRU_SUPPORT);
        }

        public static bool IsFrameTV()
        {
            return GetBool(FRAMETV_SUPPORT);
        }

        public static bool IsSerifTV()
        {
            return GetBool(SERIFTV_SUPPORT);
        }

        public static int GetSCType()
        {
            return GetInt(SC_TYPE);
        }
        
    
        /// <summary>
        /// Any exception from the lookup is logged and reported as false, the same answer as an
        /// unsupported feature.
        /// </summary>
        private static bool GetBool(string key)
        {
            try
            {
                bool value = Tizen.TV.System.Config.system_info.GetCustomBoolean(key);
                VoiceInstantLogger.E("Get " + key + " value:" + value.ToString());
                return value;
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Exceptions are logged and reported as 0, which every caller here treats as not
        /// supported.
        /// </summary>
        private static int GetInt(string key)
        {
            try
            {
                int value = Tizen.TV.System.Config.system_info.GetCustomInt(key);
                VoiceInstantLogger.E("Get " + key + " value:" + value.ToString());
                return value;
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
            return 0;
        }


        /// <summary>
        /// Only an exception yields the empty string. A null returned by the lookup is passed
        /// through unchanged, and the log shows it as empty.
        /// </summary>
        private static string GetString(string key)
        {
            try
            {
                string value = Tizen.TV.System.Config.system_info.GetCustomString(key);
                VoiceInstantLogger.E("Get " + key + " value:" + value);
                return value;
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
            return "";
        }

    }
}
