using EzcalApp.Managers;
using System;
using Tizen.TV.Service.CoBA.Common;

// These global enums repeat, under other member names and values, the enums of AVOCData.cs
// (namespace EzcalApp.ExternalLib.AVOC) that the app and the wrappers below use; here they would
// hide those from Interop.AVOC (global namespace). Left out; the enums are built in AVOCData.cs.
#if EZCAL_GLOBAL_AVOC_ENUMS
/** Enumerates color tone mode */
public enum avoc_color_tone_mode_e
{
    /// <summary>
    /// Values are not sequential (0, 1, 4, 3, 7, 8, 10) and are passed straight to the native
    /// service, so each member must keep its number; do not renumber or reorder by value.
    /// </summary>
    AVOC_COLOR_TONE_MODE_NATURAL = 0,                   /**< Natural */
    AVOC_COLOR_TONE_MODE_COOL1 = 1,                     /**< Cool1 ~ Cool2 is excluded */
    /// <summary>
    /// WARM2 is 4 and is declared before COOL2 (3), so iterating the members in declaration order
    /// does not give ascending values.
    /// </summary>
    AVOC_COLOR_TONE_MODE_WARM2 = 4,                     /**< Warm2 */
    AVOC_COLOR_TONE_MODE_COOL2 = 3,                     /**< Cool2 */
    AVOC_COLOR_TONE_MODE_WARM1 = 7,                     /**< Warm1 */
    AVOC_COLOR_TONE_MODE_COLD = 8,                      /**< Cold */
    /// <summary>
    /// The numbers skipped between members are not valid tone modes, so casting an arbitrary int to
    /// this enum can produce a value the service rejects.
    /// </summary>
    AVOC_COLOR_TONE_MODE_INVALID = 10
}

/** Enumerates color space modes */
public enum avoc_detail_color_space_e
{

    AVOC_DETAIL_COLOR_SPACE_AUTO = 0,                    /**< EU color space auto mode */
    AVOC_DETAIL_COLOR_SPACE_NATIVE = 1,                  /**< EU color space native */
    AVOC_DETAIL_COLOR_SPACE_CUSTOM = 2,                  /**< EU color space custom */
    AVOC_DETAIL_COLOR_SPACE_BT709 = 3,                   /**< EU color space BT709 */
    AVOC_DETAIL_COLOR_SPACE_DCI_P3 = 4,                  /**< EU color space DCI-P3 */
    /// <summary>
    /// INVALID marks the first value past the usable range, so valid color spaces are 0 to 4.
    /// </summary>
    AVOC_DETAIL_COLOR_SPACE_INVALID = 5                  /**< Value of this item is invalid */
}

/** Enumerates RGB color type */
public enum avoc_rgb_e
{
    AVOC_RGB_RED = 0,                                   /**< Red */
    AVOC_RGB_GREEN = 1,                                 /**< Green */
    AVOC_RGB_BLUE = 2                                   /**< Blue */
}

/// <summary>
/// ON is 0 and OFF is 1, the reverse of a bool-to-int cast, so convert by naming the member rather
/// than by casting.
/// </summary>
public enum avoc_setting_on_off_e
{
    AVOC_SETTING_ON = 0x00,
    AVOC_SETTING_OFF = 0x01,
    /// <summary>
    /// INVALID (0xff) is outside the ON/OFF pair and should be treated as "no setting" rather than
    /// as on or off.
    /// </summary>
    AVOC_SETTING_INVALID = 0xff
};

/** Management Interface specfications */
public enum avoc_value_e
{
    /// <summary>
    /// INVALID is 0, so default(avoc_value_e) and an unset field both read as invalid rather than
    /// Off; Off starts at 1.
    /// </summary>
    AVOC_VALUE_INVALID = 0,                             /**< Invalid, It will be deprecated after qualification test */
    AVOC_VALUE_OFF = 1,                                 /**< Off */
    AVOC_VALUE_LOW = 2,                                 /**< Low */
    AVOC_VALUE_MEDIUM = 3,                              /**< Medium */
    AVOC_VALUE_HIGH = 4,                                /**< High */
}

/** Enumerates HDMi black level */
public enum avoc_hdmi_black_level_e
{
    /// <summary>
    /// There is no member with value 0, so default(avoc_hdmi_black_level_e) matches neither Low nor
    /// High.
    /// </summary>
    AVOC_HDMI_BLACK_LEVEL_LOW = 1,                       /**< Low */
    AVOC_HDMI_BLACK_LEVEL_HIGH = 2                       /**< High */
}

/** Enumerates LED clear motion */
public enum avoc_led_clear_motion_e
{
    /// <summary>
    /// Numbering starts at 1, so default(avoc_led_clear_motion_e) is neither Off nor On.
    /// </summary>
    AVOC_LED_CLEAR_MOTION_OFF = 1,                      /**< Off */
    AVOC_LED_CLEAR_MOTION_ON = 2,                       /**< On */
}

/** Enumerates Digital Clean View */
public enum avoc_digital_clean_view_e
{
    AVOC_DIGITAL_CLEAN_VIEW_OFF = 1,                    /**< Off */
    AVOC_DIGITAL_CLEAN_VIEW_LOW = 2,
    AVOC_DIGITAL_CLEAN_VIEW_MEDIUM = 3,                 /**< Medium */
    AVOC_DIGITAL_CLEAN_VIEW_HIGH = 4,                   /**< High */
    AVOC_DIGITAL_CLEAN_VIEW_AUTO = 5,                   /**< Auto */
}

/** Enumerates smart LED */
public enum avoc_smart_led_e
{
    AVOC_SMART_LED_OFF = 1,                             /**< Off */
    AVOC_SMART_LED_LOW = 2,
    AVOC_SMART_LED_MEDIUM = 3,                          /**< Medium */
    AVOC_SMART_LED_HIGH = 4,                            /**< High */
}

/** Enumerates auto motion plus levelo */
public enum avoc_auto_motion_plus_e
{
    AVOC_AUTO_MOTION_PLUS_OFF = 1,                      /**< Off */
    AVOC_AUTO_MOTION_PLUS_LOW = 2,
    AVOC_AUTO_MOTION_PLUS_MEDIUM = 3,                   /**< Medium */
    AVOC_AUTO_MOTION_PLUS_HIGH = 4,                     /**< High */
    AVOC_AUTO_MOTION_PLUS_CUSTOM = 5,                   /**< Custom */
    AVOC_AUTO_MOTION_PLUS_CINEMA = 6,                   /**< Cinema */
    /// <summary>
    /// The member name is spelled MOATION; callers must use it exactly as declared.
    /// </summary>
    AVOC_AUTO_MOATION_PLUS_AUTO = 7,                    /**< Auto */
}

/** Enumerates gamma configurations */
public enum avoc_gamma_config_e
{
    /// <summary>
    /// Numbering starts at 1, so a zero-initialised value names no configuration.
    /// </summary>
    AVOC_GAMMA_CONFIG_RELATIVE = 1,                     /**< Relative */
    AVOC_GAMMA_CONFIG_ABSOLUTE = 2,                     /**< Absolute */
}

public enum avoc_film_mode_e
{
    /// <summary>
    /// Numbering starts at 1; 0 is not a valid film mode.
    /// </summary>
    AVOC_FILM_MODE_OFF = 1,                             /**< Off */
    AVOC_FILM_MODE_ON = 2,                              /**< On */
    AVOC_FILM_MODE_AUTO1 = 3,                           /**< Auto 1 */
    AVOC_FILM_MODE_AUTO2 = 4,                           /**< Auto 2 */
}
/** Enumerates current picture mode
 */
public enum avoc_pmode_type_e
{
    AVOC_PMODE_TYPE_TV = 0,                             /**< For each broadcast source*/
    AVOC_PMODE_TYPE_EXTERNAL = 1,                       /**< For each external source*/
    AVOC_PMODE_TYPE_SMART_HUB = 2,                      /**< For Smart Hub */
    AVOC_PMODE_TYPE_FILE = 3,                           /**< File Source(USB)*/
    AVOC_PMODE_TYPE_RESERVED1 = 4,                      /**< Not used yet */
    AVOC_PMODE_TYPE_RESERVED2 = 5,                      /**< Not used yet */
    /// <summary>
    /// MAX is a count of the types above, not a selectable picture mode; valid types are 0 to 5.
    /// </summary>
    AVOC_PMODE_TYPE_MAX = 6
};

public enum avoc_color_temperature_expert_monitor_e
{
    AVOC_COLOR_TEMPERATURE_NTSC_BASE = 0,              /**< NTSC base color temperature expert monitor mode */
    AVOC_COLOR_TEMPERATURE_EBU_BASE = 1,               /**< EBU base color temperature expert monitor mode */
    /// <summary>
    /// INVALID (2) is also what the expert-monitor getter reports when the native call throws.
    /// </summary>
    AVOC_COLOR_TEMPERATURE_INVALID = 2                /**< Value of this item is invalid */
}

/** Enumrates color space custom config */
public enum avoc_color_space_custom_config_e
{
    AVOC_COLOR_SPACE_CUSTOM_CONFIG_RELATIVE = 1,         /**< Relative */
    AVOC_COLOR_SPACE_CUSTOM_CONFIG_ABSOLUTE = 2          /**< Absolute */
}
#endif

namespace EzcalApp.ExternalLib.AVOC
{
    /// <summary>
    /// Thin static wrappers over Interop.AVOC. Some wrappers catch exceptions and turn them into an
    /// error code, while others let native-call exceptions reach the caller. Callers must check
    /// every return value, because a failed get can still leave its out parameter at a default
    /// value.
    /// </summary>
    public class AVOCControl
    {
        // Personal Information [HDR10+ Mode]
        public static int avoc_get_hdr10_plus_mode(out int value, avoc_save_type_e save_type)
        {
            // The out value is set before the guard so it is defined on every return path,
            // including the early -1 and the catch.
            value = 0;
            try
            {
                // Only LFD models are served. Elsewhere the method returns -1 without calling the
                // service, which looks the same to the caller as a native failure or an exception.
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }

                return Interop.AVOC.avoc_get_hdr10_plus_mode(out value, save_type);
            }
            catch
            {
                // Every exception, including a failure to load or bind the native entry point,
                // becomes -1 with nothing logged.
                return -1;
            }
        }

        public static int avoc_set_hdr10_plus_mode(int value, avoc_save_type_e save_type)
        {
            try
            {
                // Non-LFD models return -1 before anything is written, so no log line is emitted
                // for them.
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }
                int result = Interop.AVOC.avoc_set_hdr10_plus_mode(value, save_type);
                // This log line is written after the call whatever result it returned, so its
                // presence does not mean the setting was applied.
                FSLogger.Error(string.Format("avoc_set_hdr10_plus_mode:[{0}][save_type: {1}", value, save_type), "avoc_set_hdr10_plus_mode");
                return result;
            }
            catch
            {
                return -1;
            }
        }


        // Personal Information [Medical Mode]
        public static int avoc_get_dicom_mode(out int value, avoc_save_type_e save_type)
        {
            // Preset to 0 so the caller reads 0, not garbage, when the LFD guard or an exception
            // ends the call early.
            value = 0;
            try
            {
                // The same LFD-only rule applies to all personal-information and calibration
                // getters in this group.
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }
                return Interop.AVOC.avoc_get_dicom_mode(out value, save_type);
            }
            catch
            {
                return -1;
            }
        }

        public static int avoc_set_dicom_mode(int value, avoc_save_type_e save_type)
        {
            try
            {
                // Changes are skipped on non-LFD models, and -1 is returned without logging.
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }
                int result = Interop.AVOC.avoc_set_dicom_mode(value, save_type);
                FSLogger.Error(string.Format("avoc_set_dicom_mode:[{0}][save_type: {1}", value, save_type), "avoc_set_dicom_mode");
                return result;
            }
            catch
            {
                return -1;
            }
        }

        // Personal Information [Directors Mode]
        public static int avoc_get_director_mode(out int value, avoc_save_type_e save_type)
        {
            value = 0;
            try
            {
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }
                return Interop.AVOC.avoc_get_director_mode(out value, save_type);
            }
            catch
            {
                return -1;
            }
        }

        public static int avoc_set_director_mode(int value, avoc_save_type_e save_type)
        {
            try
            {
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }
                int result = Interop.AVOC.avoc_set_director_mode(value, save_type);
                FSLogger.Error(string.Format("avoc_set_director_mode:[{0}][save_type: {1}", value, save_type), "avoc_set_director_mode");
                return result;
            }
            catch
            {
                return -1;
            }
        }

        // [Calibration : O]Color Temperature
        public static int avoc_get_color_temperature(out int value, avoc_save_type_e save_type)
        {
            value = 0;
            try
            {
                // Color temperature is gated the same way, so non-LFD models cannot read it
                // through this wrapper and always get -1 with a value of 0.
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }
                return Interop.AVOC.avoc_get_color_temperature(out value, save_type);
            }
            catch
            {
                return -1;
            }
        }

        public static int avoc_set_color_temperature(int value, avoc_save_type_e save_type)
        {
            try
            {
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }
                int result = Interop.AVOC.avoc_set_color_temperature(value, save_type);
                FSLogger.Error(string.Format("avoc_set_color_temperature:[{0}][save_type: {1}", value, save_type), "avoc_set_color_temperature");
                return result;
            }
            catch
            {
                return -1;
            }
        }

        // HDR10+ (Dynamic Metadata Tone Mapper)
        public static int avoc_get_enhancer_active_mode(out int value, avoc_save_type_e save_type)
        {
            value = 0;
            try
            {
                // On non-LFD models this returns -1 and the mode reads as 0.
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }
                return Interop.AVOC.avoc_get_enhancer_active_mode(out value, save_type);
            }
            catch
            {
                return -1;
            }
        }

        public static int avoc_set_enhancer_active_mode(int value, avoc_save_type_e save_type)
        {
            try
            {
                if (BasicInfoManager.GetInstance().IsLFD() == false) { return -1; }
                int result = Interop.AVOC.avoc_set_enhancer_active_mode(value, save_type);
                FSLogger.Error(string.Format("avoc_set_enhancer_active_mode:[{0}][save_type: {1}", value, save_type), "avoc_set_enhancer_active_mode");
                return result;
            }
            catch
            {
                return -1;
            }
        }

        public static int avoc_get_color_sensor_info(out avoc_color_sensor_info_s info)
        {
            // Not wrapped in try/catch and not LFD-gated, so any exception from the native call
            // reaches the caller.
            return Interop.AVOC.avoc_get_color_sensor_info(out info);
        }

        public static int avoc_set_20p_white_balance_interval(int interval, avoc_save_type_e save_type)
        {
            // The interval is forwarded unchecked; the native service decides which intervals are
            // valid.
            int result = Interop.AVOC.avoc_set_20p_white_balance_interval(interval, save_type);
            FSLogger.Error(" avoc_set_20p_white_balance_interval:[" + interval.ToString() + "][save_type:" + save_type.ToString());
            return result;
        }

        public static int avoc_get_20p_white_balance_interval(out int interval, avoc_save_type_e save_type)
        {
            int result = Interop.AVOC.avoc_get_20p_white_balance_interval(out interval, save_type);
            // The logged interval is the one the native call wrote to the out parameter, so the
            // log reflects what was read, not what was requested.
            FSLogger.Error(" avoc_get_20p_white_balance_interval:[" + interval.ToString() + "][save_type:" + save_type.ToString());
            return result;
        }

        public static int avoc_get_backlight(int desktop_id, out int value, avoc_save_type_e save_type)
        {
            // No exception handling here, unlike the personal-information wrappers; a native
            // exception leaves value unassigned from the caller's point of view.
            int result = Interop.AVOC.avoc_get_backlight(desktop_id, out value, save_type);
            FSLogger.Error(" avoc_get_backlight:[" + value.ToString() + "]");
            return result;
        }

        public static int avoc_set_backlight(int desktop_id, int value, avoc_save_type_e save_type)
        {
            int result = Interop.AVOC.avoc_set_backlight(desktop_id, value, save_type);
            FSLogger.Error("avoc_set_backlight:[" + value.ToString() + "]");
            return result;
        }

        public static int avoc_get_gamma(int desktop_id, out int value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_gamma(desktop_id, out value, save_type);
        }

        public static int avoc_set_gamma(int desktop_id, int value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_gamma(desktop_id, value, save_type);
        }

        /// <summary>
        /// Levels are exchanged as a C# char, so callers cast numeric levels to and from char.
        /// </summary>
        public static int avoc_get_brightness(int desktop_id, out char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_brightness(desktop_id, out value, save_type);
        }

        public static int avoc_set_brightness(int desktop_id, char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_brightness(desktop_id, value, save_type);
        }

        public static int avoc_get_contrast(int desktop_id, out char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_contrast(desktop_id, out value, save_type);
        }

        public static int avoc_set_contrast(int desktop_id, char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_contrast(desktop_id, value, save_type);
        }

        public static int avoc_get_sharpness(int desktop_id, out char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_sharpness(desktop_id, out value, save_type);
        }

        public static int avoc_set_sharpness(int desktop_id, char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_sharpness(desktop_id, value, save_type);
        }

        public static int avoc_get_color_tint(int desktop_id, out char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_color_tint(desktop_id, out value, save_type);
        }

        public static int avoc_set_color_tint(int desktop_id, char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_color_tint(desktop_id, value, save_type);
        }

        public static int avoc_get_color_tone_mode(int desktop_id, out avoc_color_tone_mode_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_color_tone_mode(desktop_id, out value, save_type);
        }

        public static int avoc_set_color_tone_mode(int desktop_id, avoc_color_tone_mode_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_color_tone_mode(desktop_id, value, save_type);
        }

        public static int avoc_get_white_balance(int desktop_id, out avoc_tpt_wb_s wb)
        {
            return Interop.AVOC.avoc_get_white_balance(desktop_id, out wb);
        }

        public static int avoc_set_white_balance(int desktop_id, ref avoc_tpt_wb_s wb)
        {
            return Interop.AVOC.avoc_set_white_balance(desktop_id, ref wb);
        }

        public static int avoc_reset_white_balance(int desktop_id)
        {
            return Interop.AVOC.avoc_reset_white_balance(desktop_id);
        }

        public static int avoc_get_color_space_config(int desktop_id, out avoc_color_space_custom_config_e config, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_color_space_config(desktop_id, out config, save_type);
        }

        public static int avoc_set_color_space_config(int desktop_id, avoc_color_space_custom_config_e config, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_color_space_config(desktop_id, config, save_type);
        }

        /// <summary>
        /// color selects which primary's custom coordinates are read; its accepted range is defined
        /// by the native service.
        /// </summary>
        public static int avoc_get_color_space_custom_rgb(int desktop_id, int color, out avoc_tpt_rgb_s rgb)
        {
            return Interop.AVOC.avoc_get_color_space_custom_rgb(desktop_id, color, out rgb);
        }

        public static int avoc_set_color_space_custom_rgb(int desktop_id, int color, avoc_tpt_rgb_s rgb)
        {
            // rgb is a by-value copy passed on by ref, so any change the native side makes to it
            // is not seen by the caller.
            return Interop.AVOC.avoc_set_color_space_custom_rgb(desktop_id, color, ref rgb);
        }

        public static int avoc_get_20p_white_balance_by_interval(int desktop_id, int interval, avoc_rgb_e rgb, out int value, avoc_save_type_e save_type)
        {
            // interval indexes the 20-point table and rgb picks the channel; for example, interval
            // 3 with AVOC_RGB_GREEN addresses only the green gain at that point.
            return Interop.AVOC.avoc_get_20p_white_balance_by_interval(desktop_id, interval, rgb, out value, save_type);
        }

        public static int avoc_set_20p_white_balance_by_interval(int desktop_id, int interval, avoc_rgb_e rgb, int value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_20p_white_balance_by_interval(desktop_id, interval, rgb, value, save_type);
        }

        /// <summary>
        /// on_off is a plain int here, not avoc_setting_on_off_e, so its encoding is whatever the
        /// native service uses.
        /// </summary>
        public static int avoc_get_20p_white_balance(int desktop_id, out int on_off, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_20p_white_balance(desktop_id, out on_off, save_type);
        }

        public static int avoc_set_20p_white_balance(int desktop_id, int on_off, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_20p_white_balance(desktop_id, on_off, save_type);
        }

        public static int avoc_get_dynamic_contrast(int desktop_id, out avoc_value_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_dynamic_contrast(desktop_id, out value, save_type);
        }

        public static int avoc_set_dynamic_contrast(int desktop_id, avoc_value_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_dynamic_contrast(desktop_id, value, save_type);
        }

        public static int avoc_get_color_space(int desktop_id, out avoc_detail_color_space_e space, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_color_space(desktop_id, out space, save_type);
        }

        public static int avoc_set_color_space(int desktop_id, avoc_detail_color_space_e space, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_color_space(desktop_id, space, save_type);
        }

        public static int avoc_reset_picture(int desktop_id)
        {
            return Interop.AVOC.avoc_reset_picture(desktop_id);
        }

        public static int avoc_get_hdmi_black_level(int desktop_id, out avoc_hdmi_black_level_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_hdmi_black_level(desktop_id, out value, save_type);
        }

        public static int avoc_set_hdmi_black_level(int desktop_id, avoc_hdmi_black_level_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_hdmi_black_level(desktop_id, value, save_type);
        }

        public static int avoc_get_led_clear_motion(int desktop_id, out avoc_led_clear_motion_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_led_clear_motion(desktop_id, out value, save_type);
        }

        public static int avoc_set_led_clear_motion(int desktop_id, avoc_led_clear_motion_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_led_clear_motion(desktop_id, value, save_type);
        }

        public static int avoc_get_digital_clean_view(int desktop_id, out avoc_digital_clean_view_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_digital_clean_view(desktop_id, out value, save_type);
        }

        public static int avoc_set_digital_clean_view(int desktop_id, avoc_digital_clean_view_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_digital_clean_view(desktop_id, value, save_type);
        }

        public static int avoc_get_auto_motion_plus(int desktop_id, out avoc_auto_motion_plus_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_auto_motion_plus(desktop_id, out value, save_type);
        }

        public static int avoc_set_auto_motion_plus(int desktop_id, avoc_auto_motion_plus_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_auto_motion_plus(desktop_id, value, save_type);
        }

        public static int avoc_get_blur_reduction(int desktop_id, out char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_blur_reduction(desktop_id, out value, save_type);
        }

        public static int avoc_set_blur_reduction(int desktop_id, char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_blur_reduction(desktop_id, value, save_type);
        }

        public static int avoc_get_juddler_reduction(int desktop_id, out char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_juddler_reduction(desktop_id, out value, save_type);
        }

        public static int avoc_set_juddler_reduction(int desktop_id, char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_juddler_reduction(desktop_id, value, save_type);
        }

        public static int avoc_get_smart_led(int desktop_id, out avoc_smart_led_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_smart_led(desktop_id, out value, save_type);
        }

        public static int avoc_set_smart_led(int desktop_id, avoc_smart_led_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_smart_led(desktop_id, value, save_type);
        }

        public static int avoc_get_gamma_config(out avoc_gamma_config_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_gamma_config(out value, save_type);
        }

        public static int avoc_set_gamma_config(avoc_gamma_config_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_gamma_config(value, save_type);
        }

        public static int avoc_get_film_mode(int desktop_id, out avoc_film_mode_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_film_mode(desktop_id, out value, save_type);
        }

        public static int avoc_set_film_mode(int desktop_id, avoc_film_mode_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_film_mode(desktop_id, value, save_type);
        }

        public static int avoc_get_motion_lighting(int desktop_id, out int value)
        {
            return Interop.AVOC.avoc_get_motion_lighting(desktop_id, out value);
        }

        public static int avoc_set_motion_lighting(int desktop_id, int value)
        {
            return Interop.AVOC.avoc_set_motion_lighting(desktop_id, value);
        }

        public static int avoc_get_eco_sensor(int desktop_id, avoc_save_type_e save_type, out int value)
        {
            // save_type comes before the value in the eco sensor calls, unlike most other setters,
            // so keep the argument order when editing.
            return Interop.AVOC.avoc_get_eco_sensor(desktop_id, save_type, out value);
        }

        public static int avoc_set_eco_sensor(int desktop_id, avoc_save_type_e save_type, int value)
        {
            return Interop.AVOC.avoc_set_eco_sensor(desktop_id, save_type, value);
        }

        public static int avoc_get_ezcal_status(out avoc_setting_on_off_e mode)
        {
            return Interop.AVOC.avoc_get_ezcal_status(out mode);
        }

        public static int avoc_set_ezcal_status(avoc_setting_on_off_e onOff)
        {
            return Interop.AVOC.avoc_set_ezcal_status(onOff);
        }

        /// <summary>
        /// pMode is forwarded as an int; avoc_pmode_type_e values cast to int fit, and MAX is not a
        /// mode.
        /// </summary>
        public static int avoc_set_ezcal_status_by_pmode(int pMode, avoc_setting_on_off_e onOff)
        {
            try
            {
                return Interop.AVOC.avoc_set_ezcal_status_by_pmode(pMode, onOff);
            }
            catch (Exception e)
            {
                // The exception is logged, and -1 is returned after the catch, so callers cannot
                // tell an exception from a native -1.
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return -1;
        }

        public static int avoc_get_master_value(int condition, out AVOCMasterValue_s value)
        {
            return Interop.AVOC.avoc_get_master_value(condition, out value);
        }

        public static int avoc_set_master_value(int condition, AVOCMasterValue_s value)
        {
            return Interop.AVOC.avoc_set_master_value(condition, value);
        }
        /// <summary>
        /// Not exception-wrapped; its result is returned unchanged.
        /// </summary>
        public static int avoc_check_hdr_tone_mapping()
        {
            return Interop.AVOC.avoc_check_hdr_tone_mapping();
        }
        public static int avoc_get_hdr_tone_mapping(out int value)
        {
            return Interop.AVOC.avoc_get_hdr_tone_mapping(out value);
        }

        public static int avoc_set_hdr_tone_mapping(int value)
        {
            return Interop.AVOC.avoc_set_hdr_tone_mapping(value);
        }

        public static avoc_error_e avoc_get_color_effect_on_off(out avoc_setting_on_off_e value)
        {
            return Interop.AVOC.avoc_get_color_effect_on_off(out value);
        }

        public static avoc_error_e avoc_set_color_effect_on_off(avoc_setting_on_off_e value)
        {
            return Interop.AVOC.avoc_set_color_effect_on_off(value);
        }

        /// <summary>
        /// On exception this returns AVOC_EXIT_FAILURE, unlike the 32-point and expert-monitor
        /// wrappers below, which return AVOC_EXIT_NOSUPPORT.
        /// </summary>
        public static avoc_error_e avoc_set_picture_mode_default_value_to_current_value(int from, int to)
        {
            try
            {
                // from and to are forwarded unchecked; passing the same value for both is left to
                // the native service to handle.
                return Interop.AVOC.avoc_set_picture_mode_default_value_to_current_value(from, to);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_FAILURE;
        }

        public static avoc_error_e avoc_set_picture_mode_current_value_to_current_value(int from, int to)
        {
            try
            {
                return Interop.AVOC.avoc_set_picture_mode_current_value_to_current_value(from, to);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_FAILURE;

        }

        public static avoc_error_e avoc_get_32p_white_balance(out avoc_setting_on_off_e value, avoc_save_type_e save_type)
        {
            // Preset to OFF so a caller that ignores the return value sees the feature as off when
            // the call throws.
            value = avoc_setting_on_off_e.AVOC_SETTING_OFF;

            try
            {
                return Interop.AVOC.avoc_get_32p_white_balance(out value, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            // Reached only after an exception; a thrown call is reported as not supported rather
            // than as a general failure.
            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_set_32p_white_balance(avoc_setting_on_off_e value, avoc_save_type_e save_type)
        {
            try
            {
                return Interop.AVOC.avoc_set_32p_white_balance(value, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;

        }

        public static avoc_error_e avoc_get_32p_white_balance_interval(out int interval, avoc_save_type_e save_type)
        {
            // Preset to 0 for the exception path, where the native call never assigns interval.
            interval = 0;
            try
            {
                return Interop.AVOC.avoc_get_32p_white_balance_interval(out interval, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_set_32p_white_balance_interval(int interval, avoc_save_type_e save_type)
        {
            try
            {
                return Interop.AVOC.avoc_set_32p_white_balance_interval(interval, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_get_32p_white_balance_by_interval(int interval, avoc_rgb_e rgb, out int value, avoc_save_type_e save_type)
        {
            // The out value defaults to 0 if the native call throws before writing it.
            value = 0;
            try
            {
                // Unlike the 20-point variant, no desktop id is passed; the 32-point table is
                // addressed only by interval and channel.
                return Interop.AVOC.avoc_get_32p_white_balance_by_interval(interval, rgb, out value, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_set_32p_white_balance_by_interval(int interval, avoc_rgb_e rgb, int value, avoc_save_type_e save_type)
        {
            try
            {
                return Interop.AVOC.avoc_set_32p_white_balance_by_interval(interval, rgb, value, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_get_color_temperature_expert_monitor(out avoc_color_temperature_expert_monitor_e value, avoc_save_type_e save_type)
        {
            // Defaults to INVALID rather than a real base, so a failed read cannot be mistaken for
            // NTSC or EBU.
            value = avoc_color_temperature_expert_monitor_e.AVOC_COLOR_TEMPERATURE_INVALID;

            try
            {
                return Interop.AVOC.avoc_get_color_temperature_expert_monitor(out value, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_set_color_temperature_expert_monitor(avoc_color_temperature_expert_monitor_e value, avoc_save_type_e save_type)
        {
            try
            {
                return Interop.AVOC.avoc_set_color_temperature_expert_monitor(value, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_check_gamma_expert_monitor()
        {
            try
            {
                // The result comes straight from the service; only an exception maps to
                // AVOC_EXIT_NOSUPPORT.
                return Interop.AVOC.avoc_check_gamma_expert_monitor();
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_get_gamma_expert_monitor(out int value, avoc_save_type_e save_type)
        {
            value = 0;

            try
            {
                return Interop.AVOC.avoc_get_gamma_expert_monitor(out value, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_set_gamma_expert_monitor(int value, avoc_save_type_e save_type)
        {
            try
            {
                return Interop.AVOC.avoc_set_gamma_expert_monitor(value, save_type);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_get_color_space_expert_monitor(int color, out avoc_tpt_rgb_s rgb)
        {
            // A new zeroed structure is assigned first so rgb is definitely assigned when the call
            // throws.
            rgb = new avoc_tpt_rgb_s();
            try
            {
                return Interop.AVOC.avoc_get_color_space_expert_monitor(color, out rgb);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_set_color_space_expert_monitor(int color, avoc_tpt_rgb_s rgb)
        {
            // Starts as NOSUPPORT so that value is returned when the native call throws before ret
            // is assigned.
            avoc_error_e ret = avoc_error_e.AVOC_EXIT_NOSUPPORT;
            try
            {
                ret = Interop.AVOC.avoc_set_color_space_expert_monitor(color, ref rgb);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return ret;
        }

        public static avoc_error_e avoc_get_apply_picture_mode(out avoc_apply_picture_mode_e mode, int desktopId = 0)
        {
            // Defaults to ALL_SOURCES, so a failed read looks like the all-sources setting; check
            // the return code before trusting mode.
            mode = avoc_apply_picture_mode_e.AVOC_APPLY_PICTURE_MODE_ALL_SOURCES;
            try
            {
                // Reads use EZCAL_AVOC_NO_SAVE; desktopId defaults to 0 when omitted.
                return Interop.AVOC.avoc_get_apply_picture_mode(desktopId, out mode, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }
        public static avoc_error_e avoc_set_apply_picture_mode(avoc_apply_picture_mode_e mode, int desktopId = 0)
        {
            avoc_error_e ret = avoc_error_e.AVOC_EXIT_NOSUPPORT;
            try
            {
                // Writes always use EZCALAVOC_SAVE, so every successful change is persisted and
                // the caller cannot choose a temporary change.
                ret = Interop.AVOC.avoc_set_apply_picture_mode(desktopId, mode, avoc_save_type_e.EZCALAVOC_SAVE);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return ret;
        }

        public static avoc_error_e avoc_get_eye_saver_mode(out avoc_eye_saver_mode_e mode)
        {
            // Defaults to OFF, so after an exception the caller sees the eye saver as off.
            mode = avoc_eye_saver_mode_e.AVOC_EYE_SAVER_MODE_OFF;
            try
            {
                return Interop.AVOC.avoc_get_eye_saver_mode(out mode);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_set_eye_saver_mode_with_save_type(avoc_eye_saver_mode_e mode)
        {
            avoc_error_e ret = avoc_error_e.AVOC_EXIT_NOSUPPORT;
            try
            {
                // The save type is fixed to EZCALAVOC_SAVE, so the mode is always persisted.
                ret = Interop.AVOC.avoc_set_eye_saver_mode_with_save_type(mode, avoc_save_type_e.EZCALAVOC_SAVE);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return ret;
        }

        public static avoc_error_e avoc_get_adaptive_picture(out avoc_setting_on_off_e mode)
        {
            // Defaults to OFF (value 1 in avoc_setting_on_off_e), not 0.
            mode = avoc_setting_on_off_e.AVOC_SETTING_OFF;
            try
            {
                return Interop.AVOC.avoc_get_adaptive_picture(out mode);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return avoc_error_e.AVOC_EXIT_NOSUPPORT;
        }

        public static avoc_error_e avoc_set_adaptive_picture(avoc_setting_on_off_e onOff)
        {
            // Starts as NOSUPPORT so that value is returned when the native call throws.
            avoc_error_e ret = avoc_error_e.AVOC_EXIT_NOSUPPORT;
            try
            {
                ret = Interop.AVOC.avoc_set_adaptive_picture(onOff);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exeption. AVOC ctrl. err: " + e.Message);
            }

            return ret;
        }
    }
}
