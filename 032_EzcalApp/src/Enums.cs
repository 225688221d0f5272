/*
 * Declares the shared enumerations of the calibration app, nested in the class Enums so callers
 * write names such as Enums.IMAGE_TYPE. Most enums number their members implicitly from zero, so a
 * member's value is its position unless an explicit value resets the count. Inserting or
 * reordering members therefore changes the value of every later member. Each zero member is what a
 * default-initialized field holds. EzcalConfig stores an IMAGE_TYPE read from marker files.
 */
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace EzcalApp
{
    namespace Configs
    {
        public class Enums
        {
            /// <summary>
            /// NONE is last here with value 2, so a default-initialized field of this type reads
            /// ORIGINAL, not NONE.
            /// </summary>
            public enum CALIBRATE_STATUS
            {
                ORIGINAL = 0,
                CALIBRATED,
                NONE
            }

            /// <summary>
            /// NONE has value 5, and default(CALIBRATION_MODE) is BASIC, so an unset mode cannot be
            /// told apart from BASIC by value.
            /// </summary>
            public enum CALIBRATION_MODE
            {
                BASIC = 0,
                PROFESSIONAL,
                PROFESSIONAL_HDR,
                CUSTOM_MEASURE,
                CUSTOM_ADJUST,
                NONE,
            }

            public enum IMAGE_TYPE
            {
                DEBUG = 0,
                PERF,
                RELEASE
            }

            /// <summary>
            /// Unlike the status and mode enums, NONE is 0 here, so an unset field reads NONE.
            /// </summary>
            public enum COLOR_SPACE_TYPE
            {
                NONE = 0,
                SRGB,
                DCI_P3,
                ADOBE_RGB,
                BT709
            }

            /// <summary>
            /// Values count up by one from 2800K at 0 to 9000K at 14, then jump, so the list ends
            /// with 16000K at 29.
            /// </summary>
            public enum COLOR_TEMPERTURE
            {
                TEMPERTURE_2800K = 0,
                TEMPERTURE_3000K,
                TEMPERTURE_3200K,
                TEMPERTURE_3500K,
                TEMPERTURE_4000K,
                TEMPERTURE_4500K,
                TEMPERTURE_5000K,
                TEMPERTURE_5500K,
                TEMPERTURE_6000K,
                TEMPERTURE_6500K,
                TEMPERTURE_7000K,
                TEMPERTURE_7500K,
                TEMPERTURE_8000K,
                TEMPERTURE_8500K,
                TEMPERTURE_9000K,
                /// <summary>
                /// The explicit 16 leaves 15 without a name; casting 15 to this type gives a value
                /// whose ToString is "15" rather than a member name.
                /// </summary>
                TEMPERTURE_9500K = 16,
                TEMPERTURE_10000K,
                TEMPERTURE_10500K,
                TEMPERTURE_11000K,
                TEMPERTURE_11500K,
                TEMPERTURE_12000K,
                TEMPERTURE_12500K,
                TEMPERTURE_13000K,
                TEMPERTURE_13500K,
                TEMPERTURE_14000K,
                TEMPERTURE_14500K,
                TEMPERTURE_15000K,
                TEMPERTURE_15500K,
                TEMPERTURE_16000K
            }

            public enum COLOR_TYPE
            {
                RED = 0,
                GREEN,
                BLUE,
                YELLOW,
                CYAN,
                MAGENTA
            }

            public enum ROTATION_STATUS
            {
                INVALID = 0,
                LANDSCAPE,
                LANDSCAPE_REVERSED,
                PORTRAIT,
                PORTRAIT_REVERSED
            }

            public enum MATRIX_TYPE
            {
                /// <summary>
                /// WB2P_WHITE is 0 and WB20P_WHITE is 1, followed by the six colorspace entries at
                /// 2 to 7.
                /// </summary>
                WB2P_WHITE = 0,
                WB20P_WHITE,
                COLORSPACE_RED,
                COLORSPACE_GREEN,
                COLORSPACE_BLUE,
                COLORSPACE_YELLOW,
                COLORSPACE_CYAN,
                COLORSPACE_MAGENTA,
                /// <summary>
                /// Placed after the colorspace entries, so it takes value 8 and the earlier values
                /// stay unchanged.
                /// </summary>
                WB20P_WHITE_HDR,
            }

            public enum CUSTOM_PRESET_TYPE
            {
                MEASURE = 0,
                CREATE,
            }

            public enum FMS_RETURN_TYPE
            {
                FMS_RETURN_TYPE_INT = 0,
                FMS_RETURN_TYPE_BOOL,
                FMS_RETURN_TYPE_STRING,
            }

            public enum FMS_ENUM_PRODUCT_TYPE
            {
                TV = 0,
                MONITOR,
                BD,
                PROJECTOR,
                LFD,
                SMD,
                NETWORK_AUDIO,
                SOUNDBAR,
                HTV,
                AI_SPK,
            }

            public enum FMS_ENUM_GUIDE_VIEW_TYPE
            {
                FMS_ENUM_GUIDE_VIEW_TYPE_0 = 0,
                FMS_ENUM_GUIDE_VIEW_TYPE_1,
                FMS_ENUM_GUIDE_VIEW_TYPE_2,
                FMS_ENUM_GUIDE_VIEW_TYPE_3,
                FMS_ENUM_GUIDE_VIEW_TYPE_4,
                /// <summary>
                /// Follows the five numbered members, so its value 5 equals their count.
                /// </summary>
                FMS_ENUM_GUIDE_VIEW_TYPE_MAX
            }

            public enum FMS_ENUM_CALIBRATION_PATTERN_TYPE
            {
                FMS_ENUM_CALIBRATION_PATTERN_TYPE_VIDEO = 0,
                FMS_ENUM_CALIBRATION_PATTERN_TYPE_SCALER,
            }

            public enum TARGET_PICTURE_MODE
            {
                NONE = 0,
                CUSTOM_1,
                CUSTOM_2,
            }

            public enum PICTURE_MODE
            {
                /// <summary>
                /// Each value is written as a multiple of 65536 plus an offset; ECO evaluates to
                /// 65552 and APP_COMMON to 327706.
                /// </summary>
                TZTV_PICTURE_MODE_ECO = 65536 + 16,
                TZTV_PICTURE_MODE_APP_COMMON = 65536 * 5 + 26,
                /// <summary>
                /// SRGB is 327712, and the four members after it count up by one, so CUSTOM2 ends
                /// at 327716.
                /// </summary>
                TZTV_PICTURE_MODE_SRGB = 65536 * 5 + 32,
                TZTV_PICTURE_MODE_BT709,
                TZTV_PICTURE_MODE_DCIP3,
                TZTV_PICTURE_MODE_CUSTOM1,
                TZTV_PICTURE_MODE_CUSTOM2,
                /// <summary>
                /// Restarts at 393227, and the next five members follow as 393228 through 393232.
                /// </summary>
                TZTV_PICTURE_MODE_ECO_HDR = 65536 * 6 + 11,
                TZTV_PICTURE_MODE_SRGB_HDR,
                TZTV_PICTURE_MODE_BT709_HDR,
                TZTV_PICTURE_MODE_DCIP3_HDR,
                TZTV_PICTURE_MODE_CUSTOM1_HDR,
                TZTV_PICTURE_MODE_CUSTOM2_HDR
            }

            public enum FMS_ENUM_EZCAL_MODE
            {
                FMS_ENUM_EZCAL_MODE_NONE = 0,
                FMS_ENUM_EZCAL_MODE_BASIC_ONLY,
                FMS_ENUM_EZCAL_MODE_BASIC_PRO,
                FMS_ENUM_EZCAL_MODE_BASIC_PRO_CUSTOM,
                FMS_ENUM_EZCAL_MODE_BASIC_PRO2,
                /// <summary>
                /// Value 5, one past BASIC_PRO2, equal to the count of members before it.
                /// </summary>
                FMS_ENUM_EZCAL_MODE_MAX
            }

            public enum FMS_ENUM_SUPPORT_PICTURE_MODE
            {
                FMS_ENUM_PICTURE_MODE_NONE = 0,
                FMS_ENUM_PICTURE_MODE_MOVIE,
                FMS_ENUM_PICTURE_MODE_CURRENT,
                FMS_ENUM_PICTURE_MODE_TERMINAL_VIDEO,
                FMS_ENUM_PICTURE_MODE_MOVIE_CUSTOMPC,
                /// <summary>
                /// Value 5, one past MOVIE_CUSTOMPC.
                /// </summary>
                FMS_ENUM_PICTURE_MODE_MAX,
            }

            public enum FMS_ENUM_COMPLETE_MOVIE_TYPE
            {
                FMS_ENUM_COMPLETE_MOVIE_TYPE_0 = 0,
                FMS_ENUM_COMPLETE_MOVIE_TYPE_1,
                FMS_ENUM_COMPLETE_MOVIE_TYPE_2,
                /// <summary>
                /// Value 3, equal to the count of the three numbered members before it.
                /// </summary>
                FMS_ENUM_COMPLETE_MOVIE_TYPE_MAX
            }

            public enum FMS_ENUM_TARGET_COLOR_GROUP
            {
                FMS_ENUM_TARGET_COLOR_GROUP_0 = 0,
                FMS_ENUM_TARGET_COLOR_GROUP_1,
            }

            public enum FMS_GAMMA_RANGE
            {
                /// <summary>
                /// Both values are set explicitly, so reordering these members keeps 3 at 0 and 5
                /// at 1.
                /// </summary>
                FMS_GAMMA_RANGE_3 = 0,
                FMS_GAMMA_RANGE_5 = 1,
            }

            public enum RESOURCE_TYPE
            {
                GUIDEVIEW = 0,
                MEASURE_COMPLETE,
            }

            public enum CAM_CASE
            {
                MOST_APPLICATION = 0,
                TEXTTILE_INDUSTRY,
            }

            public enum POWER_STATE
            {
                /// <summary>
                /// NONE is 0, so a default-initialized state reads NONE.
                /// </summary>
                NONE =0,
                PAUSE,
                RESUME,
                TERMINATE,
            }
            public enum MSF_STATE
            {
                NONE = 0,
                CONNECT,
                DISCONNECT,
            }

            public enum GRAPH_TYPE
            {
                /// <summary>
                /// Thirteen members numbered 0 for luminance to 12 for coloraccuracy; adding one in
                /// the middle shifts every later value.
                /// </summary>
                luminance = 0,
                wbGraph,
                rgbGraph,
                information,
                rgbT,
                rgbB,
                gamut,
                gamutdetail,
                gamma,
                rgb,
                deltaE,
                avg,
                coloraccuracy
            }
        }
    }
}
