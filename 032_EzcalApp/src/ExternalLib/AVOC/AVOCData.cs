/*
 * Declares the integer codes and structs used with the AVOC library, with marshaling attributes
 * for interop. Enum members keep explicit values where the numbering has gaps or aliases, so each
 * name maps to a fixed integer. The structs carry no StructLayout attribute, so they use the C#
 * default of sequential layout and keep their fields in declaration order. Nothing here holds
 * state or behavior.
 */
using System;
using System.Runtime.InteropServices;

namespace EzcalApp.ExternalLib.AVOC {
    /// <summary>
    /// Zero means success and the failure codes are negative, but the check results reuse 0, 1 and
    /// 2, so CHECK_DISABLE has the same value as SUCCESS and a 0 result reads as both.
    /// </summary>
    public enum avoc_error_e
    {
        AVOC_EXIT_SUCCESS = 0,
        /// <summary>
        /// NORMAL is an alias of SUCCESS, so both names map to 0 and Enum.ToString on 0 may return
        /// either one.
        /// </summary>
        AVOC_EXIT_NORMAL = AVOC_EXIT_SUCCESS,
        AVOC_EXIT_FAILURE = -1,

        AVOC_EXIT_CHECK_INVISIBLE = 2,
        AVOC_EXIT_CHECK_ENABLE = 1,
        AVOC_EXIT_CHECK_DISABLE = 0,

        AVOC_EXIT_INVALID_PARAMETER = -2,
        AVOC_EXIT_NOSUPPORT = -6,
        AVOC_EXIT_DBUS_ERROR = -7,
        AVOC_EXIT_LIBSEC_AUDIO_FAILURE = -11,

        AVOC_EXIT_DAEMON_NOT_READY = -19,
        AVOC_EXIT_DB_ERROR_BOUNDARIES = -37,
        AVOC_EXIT_EMPTY = -99,
    }

    public enum AVOCMasterValue_e
    {
        /// <summary>
        /// SET and GET sensor control share 200, so a switch cannot list both as separate cases and
        /// ToString of 200 may give either name. Values jump from 203 to 205, and 204 has no name
        /// here.
        /// </summary>
        SET_MASTER_SENSORCONTROL = 200,
        GET_MASTER_SENSORCONTROL = 200,
        SET_MASTER_MGA = 201,
        GET_MASTER_CALIBRAION_TARGET_INFO = 202,
        GET_MASTER_MGA_TARGET_TYPE = 203,

        GET_MASTER_CAMERA_CAPTURE_SIZE = 205,

        SET_MASTER_CONDITION_GRAY_GAIN = 206,

        SET_MASTER_CONDITION_OBBEVAN_MODE = 207,
        GET_MASTER_CONDITION_VE_WCRINDEX = 208,
        GET_MASTER_SET_TDDG = 209,
        GET_MASTER_PICTURE_SETTING = 210,
        GET_MASTER_OSD_RANGE_INDEX = 211,
    }

    /// <summary>
    /// The layout must match the other side of the call: three 4-byte integers, then a fixed text
    /// field, in declaration order.
    /// </summary>
    public struct AVOCMasterValue_s
    {
        [MarshalAs(UnmanagedType.I4)]
        public int arg1;
        [MarshalAs(UnmanagedType.I4)]
        public int arg2;
        [MarshalAs(UnmanagedType.I4)]
        public int arg3;
        /// <summary>
        /// ByValTStr stores a 10-character buffer inline, which is 10 bytes under the default ANSI
        /// character set. A longer string is cut so the terminator still fits, which leaves at most
        /// 9 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public String args;
    }

    public enum avoc_color_temperature_expert_monitor_e
    {
        AVOC_COLOR_TEMPERATURE_INVALID = -1,
        /// <summary>
        /// Values count up from 0, so 6500K is 5 and COOL1 to COOL13 run from 6 to 18. INVALID is
        /// -1, outside that range.
        /// </summary>
        AVOC_COLOR_TEMPERATURE_WARM5 = 0,
        AVOC_COLOR_TEMPERATURE_WARM4,
        AVOC_COLOR_TEMPERATURE_WARM3,
        AVOC_COLOR_TEMPERATURE_WARM2,
        AVOC_COLOR_TEMPERATURE_WARM1,
        AVOC_COLOR_TEMPERATURE_6500K,
        AVOC_COLOR_TEMPERATURE_COOL1,
        AVOC_COLOR_TEMPERATURE_COOL2,
        AVOC_COLOR_TEMPERATURE_COOL3,
        AVOC_COLOR_TEMPERATURE_COOL4,
        AVOC_COLOR_TEMPERATURE_COOL5,
        AVOC_COLOR_TEMPERATURE_COOL6,
        AVOC_COLOR_TEMPERATURE_COOL7,
        AVOC_COLOR_TEMPERATURE_COOL8,
        AVOC_COLOR_TEMPERATURE_COOL9,
        AVOC_COLOR_TEMPERATURE_COOL10,
        AVOC_COLOR_TEMPERATURE_COOL11,
        AVOC_COLOR_TEMPERATURE_COOL12,
        AVOC_COLOR_TEMPERATURE_COOL13,
    }

    public enum avoc_color_space_custom_config_e
    {
        AVOC_COLOR_RED = 0,
        AVOC_COLOR_GREEN,
        AVOC_COLOR_BLUE,
        AVOC_COLOR_YELLOW,
        AVOC_COLOR_CYAN,
        AVOC_COLOR_MAGENTA,
        /// <summary>
        /// LAST is 6, the number of colors before it, so it can size arrays indexed by this enum.
        /// </summary>
        AVOC_COLOR_LAST,
    }

    public enum avoc_detail_color_space_e
    {
        AVOC_COLOR_SPACE_AUTO = 0,   /**< Auto */
        AVOC_COLOR_SPACE_NATIVE = 1,   /**< NATIVE */
        AVOC_COLOR_SPACE_CUSTOM = 4,   /**< CUSTOM */
        AVOC_COLOR_SPACE_DCI_P3 = 10,   /**< DCI-P3 */
        /// <summary>
        /// Implicit values continue from DCI_P3, which makes ADOBE_RGB 11 and BT709 12. Adding a
        /// member before them would shift both.
        /// </summary>
        AVOC_COLOR_SPACE_ADOBE_RGB,     /**< ADOBE RGB */
        AVOC_COLOR_SPACE_BT709,         /**< BT 709 */
    }
    public enum avoc_color_tone_mode_e
    {
        AVOC_COLOR_TONE_INVALID = -1,    /**< Invalid Value */
        AVOC_COLOR_TONE_OFF = 0,    /**< Off */
        AVOC_COLOR_TONE_COOL = 1,    /**< Blue */
        AVOC_COLOR_TONE_NORMAL = 2,    /**< Normal */
        AVOC_COLOR_TONE_WARM1 = 3,    /**< Red */
        AVOC_COLOR_TONE_WARM2 = 4,    /**< Warm 2 */
        AVOC_MFM_COLOR_COOL = 5,    /**< Cool color */
        AVOC_MFM_COLOR_WARM = 6,    /**< Warm color */
        AVOC_MFM_COLOR_NORMAL = 7,    /**< Normal color */
        AVOC_MFM_COLOR_CUSTOM = 8,    /**< Custom color */
        AVOC_COLOR_TONE_NATURAL = 9,    /**< Natural */
    }

    public enum avoc_digital_clean_view_e
    {
        AVOC_DIGITAL_CLEAN_VIEW_OFF = 0,
        AVOC_DIGITAL_CLEAN_VIEW_LOW,
        AVOC_DIGITAL_CLEAN_VIEW_MEDIUM,
        AVOC_DIGITAL_CLEAN_VIEW_HIGH,
        AVOC_DIGITAL_CLEAN_VIEW_AUTO,
        AVOC_DIGITAL_CLEAN_VIEW_AUTO_VISUALIZATION,
        AVOC_DIGITAL_CLEAN_VIEW_DEMO,
    }

    public enum avoc_eye_saver_mode_e
    {
        AVOC_EYE_SAVER_MODE_OFF = 0,
        AVOC_EYE_SAVER_MODE_LOW,
        AVOC_EYE_SAVER_MODE_HIGH
    }

    public enum avoc_film_mode_e
    {
        AVOC_FILM_MODE_OFF = 0,     /**< Off */
        AVOC_FILM_MODE_AUTO1,       /**< Auto 1 */
        AVOC_FILM_MODE_AUTO2,       /**< Auto 2 */
        /// <summary>
        /// CINEMA_SMOOTH is set to 4, so 3 is left unused after AUTO2 at 2.
        /// </summary>
        AVOC_FILM_MODE_CINEMA_SMOOTH = 4,  /**< Cinema-Smooth */
    }

    public enum avoc_hdmi_black_level_e
    {
        AVOC_HDMI_BLACK_LEVEL_NORMAL = 0,       /**< Normal*/
        AVOC_HDMI_BLACK_LEVEL_LOW,              /**< Low */
        AVOC_HDMI_BLACK_LEVEL_AUTO,             /**< Auto */
    }

    public enum avoc_led_clear_motion_e
    {
        AVOC_LED_CLEAR_MOTION_OFF = 0,
        AVOC_LED_CLEAR_MOTION_ON,
        AVOC_LED_CLEAR_MOTION_AUTO,
    }

    public enum avoc_rgb_e
    {
        /// <summary>
        /// The order is red, blue, green, so BLUE is 1 and GREEN is 2, unlike the red, green, blue
        /// field order of avoc_tpt_rgb_s. MAX is 3, the count.
        /// </summary>
        AVOC_RGB_RED = 0,      /**< Red */
        AVOC_RGB_BLUE,         /**< Blue */
        AVOC_RGB_GREEN,        /**< Green */
        AVOC_RGB_MAX,
    }

    public enum avoc_apply_picture_mode_e
    {
        AVOC_APPLY_PICTURE_MODE_ALL_SOURCES = 0,    /**< Apply picture mode in all sources */
        AVOC_APPLY_PICTURE_MODE_CURRENT_SOURCE = 1,    /**< Apply picture mode in current source */
    }

    public enum avoc_save_type_e
    {
        EZCAL_AVOC_NO_SAVE = 0,
        EZCALAVOC_SAVE,
        EZCALAVOC_SAVE_DEFAULT,
    }

    public enum avoc_setting_on_off_e
    {
        AVOC_SETTING_OFF = 0,
        AVOC_SETTING_ON = 1,
    }

    public enum avoc_smart_led_e
    {
        AVOC_SMART_LED_OFF = 0,
        AVOC_SMART_LED_LOW,
        AVOC_SMART_LED_STANDARD,
        AVOC_SMART_LED_HIGH,
        AVOC_SMART_LED_DEMO,
        AVOC_SMART_LED_AUTO,
    }

    public enum avoc_gamma_config_e
    {
        AVOC_GAMMA_HLG = 0,
        AVOC_GAMMA_ST2084,
        AVOC_GAMMA_BT1886,
        AVOC_GAMMA_SCURVE,
        AVOC_GAMMA_2P2,
        AVOC_GAMMA_DICOM,
        /// <summary>
        /// MAX is 6, one past DICOM, which is the number of gamma curves listed.
        /// </summary>
        AVOC_GAMMA_MAX,
    }

    public enum avoc_auto_motion_plus_e
    {
        AVOC_AUTO_MOTION_PLUS_OFF = 0,   /**< Off*/
        AVOC_AUTO_MOTION_PLUS_CLEAR,     /**< Clear*/
        AVOC_AUTO_MOTION_PLUS_STANDARD,  /**< Standard*/
        AVOC_AUTO_MOTION_PLUS_SMOOTH,    /**< Smooth*/
        AVOC_AUTO_MOTION_PLUS_CUSTOM,    /**< Custom*/
    }

    public enum avoc_value_e
    {
        AVOC_VALUE_OFF = 0,
        AVOC_VALUE_LOW,
        AVOC_VALUE_MEDIUM,
        AVOC_VALUE_HIGH,
        AVOC_VALUE_AUTO,
        AVOC_VALUE_SMART,
    }

    /// <summary>
    /// Each channel is a byte, which limits values to 0 to 255.
    /// </summary>
    public struct avoc_tpt_rgb_s
    {
        public byte red;
        public byte green;
        public byte blue;
    }

    public struct avoc_tpt_wb_s
    {
        public int offset_r;
        public int offset_g;
        public int offset_b;
        public int gain_r;
        public int gain_g;
        public int gain_b;
    }

    /// <summary>
    /// Seven ints in a fixed order: the red, green, blue, white and IR ADC readings, then lux and
    /// CCT.
    /// </summary>
    public struct avoc_color_sensor_info_s
    {
        public int iRedADC;
        public int iGreenADC;
        public int iBlueADC;
        public int iWhiteADC;
        public int iIRADC;
        public int iLux;
        public int iCCT;
    }

}
