/*
 * Wraps native AVOC picture-setting calls as static methods that return the native int status
 * unchanged and pass values back through out or ref parameters. The HDR10+, DICOM, director mode,
 * colour temperature and enhancer wrappers catch any exception and return -1. The 20-point
 * interval and backlight wrappers log after the native call but catch nothing. The rest forward
 * directly, so their exceptions reach the caller. No state is kept between calls, so the methods
 * can be used in any order.
 */
namespace SPDeviceManager.ExternalLib.AVOC
{
    public class AVOCControl
    {
        /// <summary>
        /// If the interop call throws, the method returns -1 and value is 0 from the line below
        /// unless the call had already assigned it. For example, a failed call yields a return of
        /// -1 with value 0, so callers check the return before trusting value.
        /// </summary>
        public static int avoc_get_hdr10_plus_mode(out int value, avoc_save_type_e save_type)
        {
            // This is needed because the catch returns without the native call having assigned
            // value, and C# requires every out parameter to be set on each return path.
            value = 0;

            try
            {
                return Interop.AVOC.avoc_get_hdr10_plus_mode(out value, save_type);
            }
            catch
            {
                // Any exception from the interop call, whatever its type, ends here as -1, which a
                // caller sees the same as a native return of -1.
                return -1;
            }
        }


        /// <summary>
        /// Returns the native status, or -1 if the interop call throws; value and save_type are
        /// forwarded unchanged.
        /// </summary>
        public static int avoc_set_hdr10_plus_mode(int value, avoc_save_type_e save_type)
        {
            try
            {
                int res;
                res = Interop.AVOC.avoc_set_hdr10_plus_mode(value, save_type);
                // The log is written only after the native call returns, so a call that throws
                // leaves no log line and goes straight to the catch.
                Tizen.TV.Service.CoBA.Common.FSLogger.Error(string.Format("avoc_set_hdr10_plus_mode:[{0}][save_type: {1}", value, save_type));
                return res;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Same shape as the HDR10+ getter: the result is -1 whenever the interop call throws, with
        /// value set to 0 beforehand.
        /// </summary>
        public static int avoc_get_dicom_mode(out int value, avoc_save_type_e save_type)
        {
            value = 0;

            try
            {
                return Interop.AVOC.avoc_get_dicom_mode(out value, save_type);
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// Logs the requested value and save_type but not the status in res, so a log line appears
        /// even when the native side returns a failure status.
        /// </summary>
        public static int avoc_set_dicom_mode(int value, avoc_save_type_e save_type)
        {
            try
            {
                int res;
                res = Interop.AVOC.avoc_set_dicom_mode(value, save_type);
                Tizen.TV.Service.CoBA.Common.FSLogger.Error(string.Format("avoc_set_dicom_mode:[{0}][save_type: {1}", value, save_type));
                return res;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// The catch makes a throwing native director-mode call read as -1 with value 0, instead of
        /// raising an exception at the caller.
        /// </summary>
        public static int avoc_get_director_mode(out int value, avoc_save_type_e save_type)
        {
            value = 0;

            try
            {
                return Interop.AVOC.avoc_get_director_mode(out value, save_type);
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// Mirrors the DICOM setter: it returns the native status on success and -1 on any
        /// exception, and logs only on the success path.
        /// </summary>
        public static int avoc_set_director_mode(int value, avoc_save_type_e save_type)
        {
            try
            {
                int res;
                res = Interop.AVOC.avoc_set_director_mode(value, save_type);
                Tizen.TV.Service.CoBA.Common.FSLogger.Error(string.Format("avoc_set_director_mode:[{0}][save_type: {1}", value, save_type));
                return res;
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// A real reading of 0 and a caught exception can both leave value at 0, so only the
        /// returned status separates them.
        /// </summary>
        public static int avoc_get_color_temperature(out int value, avoc_save_type_e save_type)
        {
            value = 0;

            try
            {
                return Interop.AVOC.avoc_get_color_temperature(out value, save_type);
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// value is passed as a plain int and forwarded unchanged, so any range check is left to
        /// the native side.
        /// </summary>
        public static int avoc_set_color_temperature(int value, avoc_save_type_e save_type)
        {
            try
            {
                int res;
                res = Interop.AVOC.avoc_set_color_temperature(value, save_type);
                Tizen.TV.Service.CoBA.Common.FSLogger.Error(string.Format("avoc_set_color_temperature:[{0}][save_type: {1}", value, save_type));
                return res;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// This is the last of the guarded getters; the methods from avoc_get_color_sensor_info on
        /// let exceptions escape instead.
        /// </summary>
        public static int avoc_get_enhancer_active_mode(out int value, avoc_save_type_e save_type)
        {
            value = 0;

            try
            {
                return Interop.AVOC.avoc_get_enhancer_active_mode(out value, save_type);
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// Logged with string.Format like the other guarded setters, after the native call and
        /// before the status is returned.
        /// </summary>
        public static int avoc_set_enhancer_active_mode(int value, avoc_save_type_e save_type)
        {
            try
            {
                int res;
                res = Interop.AVOC.avoc_set_enhancer_active_mode(value, save_type);
                Tizen.TV.Service.CoBA.Common.FSLogger.Error(string.Format("avoc_set_enhancer_active_mode:[{0}][save_type: {1}", value, save_type));
                return res;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Nothing is caught here, so an interop exception propagates to the caller instead of
        /// becoming -1.
        /// </summary>
        public static int avoc_get_color_sensor_info(out avoc_color_sensor_info_s info)
        {
            return Interop.AVOC.avoc_get_color_sensor_info(out info);
        }

        /// <summary>
        /// Logs the interval and save_type after the native call; an exception skips the log and
        /// reaches the caller.
        /// </summary>
        public static int avoc_set_20p_white_balance_interval(int interval, avoc_save_type_e save_type)
        {
            int res = Interop.AVOC.avoc_set_20p_white_balance_interval(interval, save_type);
            Tizen.TV.Service.CoBA.Common.FSLogger.Error(" avoc_set_20p_white_balance_interval:[" + interval + "][save_type:" + save_type);
            return res;
        }

        public static int avoc_get_20p_white_balance_interval(out int interval, avoc_save_type_e save_type)
        {
            int res = Interop.AVOC.avoc_get_20p_white_balance_interval(out interval, save_type);
            // interval is logged after the call, so the line shows what the native side wrote
            // back, not an input.
            Tizen.TV.Service.CoBA.Common.FSLogger.Error(" avoc_get_20p_white_balance_interval:[" + interval + "][save_type:" + save_type);
            return res;
        }

        /// <summary>
        /// desktop_id is forwarded but not included in the log line, so lines for different
        /// desktop_id values look alike.
        /// </summary>
        public static int avoc_get_backlight(int desktop_id, out int value, avoc_save_type_e save_type)
        {
            int res = Interop.AVOC.avoc_get_backlight(desktop_id, out value, save_type);
            Tizen.TV.Service.CoBA.Common.FSLogger.Error(" avoc_get_backlight:[" + value + "]");
            return res;
        }

        public static int avoc_set_backlight(int desktop_id, int value, avoc_save_type_e save_type)
        {
            int res = Interop.AVOC.avoc_set_backlight(desktop_id, value, save_type);
            // Only the requested value is logged; the returned status in res is not.
            Tizen.TV.Service.CoBA.Common.FSLogger.Error("avoc_set_backlight:[" + value + "]");
            return res;
        }

        /// <summary>
        /// From here on, the methods forward directly to Interop.AVOC with no logging and no catch,
        /// and return its status unchanged.
        /// </summary>
        public static int avoc_get_gamma(int desktop_id, out int value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_gamma(desktop_id, out value, save_type);
        }

        public static int avoc_set_gamma(int desktop_id, int value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_gamma(desktop_id, value, save_type);
        }

        /// <summary>
        /// value is a C# char, which is a 16-bit UTF-16 code unit; what the native side reads from
        /// it depends on how Interop.AVOC declares the parameter.
        /// </summary>
        public static int avoc_get_brightness(int desktop_id, out char value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_brightness(desktop_id, out value, save_type);
        }

        /// <summary>
        /// A numeric setting has to be cast to char: for example, (char)50 is code unit 50, the
        /// character '2', not the text "50".
        /// </summary>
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

        /// <summary>
        /// Enum-typed values are forwarded as they are, so a value cast from an int that matches no
        /// named member is still passed through.
        /// </summary>
        public static int avoc_get_color_tone_mode(int desktop_id, out avoc_color_tone_mode_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_color_tone_mode(desktop_id, out value, save_type);
        }

        public static int avoc_set_color_tone_mode(int desktop_id, avoc_color_tone_mode_e value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_color_tone_mode(desktop_id, value, save_type);
        }

        /// <summary>
        /// The native side fills wb through out, and wb is only meaningful when the returned status
        /// shows that the call succeeded.
        /// </summary>
        public static int avoc_get_white_balance(int desktop_id, out avoc_tpt_wb_s wb)
        {
            return Interop.AVOC.avoc_get_white_balance(desktop_id, out wb);
        }

        /// <summary>
        /// wb is taken by ref from the caller and passed on as that same ref, so any change the
        /// native side makes to wb shows up in the caller's variable.
        /// </summary>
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
        /// color is an int that is forwarded unchecked; which values are accepted is up to the
        /// native side.
        /// </summary>
        public static int avoc_get_color_space_custom_rgb(int desktop_id, int color, out avoc_tpt_rgb_s rgb)
        {
            return Interop.AVOC.avoc_get_color_space_custom_rgb(desktop_id, color, out rgb);
        }

        /// <summary>
        /// rgb arrives by value and is passed on by ref to this method's own parameter, so the call
        /// never replaces the caller's variable, unlike in avoc_set_white_balance.
        /// </summary>
        public static int avoc_set_color_space_custom_rgb(int desktop_id, int color, avoc_tpt_rgb_s rgb)
        {
            return Interop.AVOC.avoc_set_color_space_custom_rgb(desktop_id, color, ref rgb);
        }

        /// <summary>
        /// interval and rgb together pick the value that is read, and both are forwarded unchecked.
        /// </summary>
        public static int avoc_get_20p_white_balance_by_interval(int desktop_id, int interval, avoc_rgb_e rgb, out int value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_get_20p_white_balance_by_interval(desktop_id, interval, rgb, out value, save_type);
        }

        public static int avoc_set_20p_white_balance_by_interval(int desktop_id, int interval, avoc_rgb_e rgb, int value, avoc_save_type_e save_type)
        {
            return Interop.AVOC.avoc_set_20p_white_balance_by_interval(desktop_id, interval, rgb, value, save_type);
        }

        /// <summary>
        /// on_off is a plain int rather than an enum, so any int reaches the native call.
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

        /// <summary>
        /// Like avoc_reset_white_balance, this takes only desktop_id and no save_type.
        /// </summary>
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

        /// <summary>
        /// Unlike avoc_get_gamma above, this takes no desktop_id, so it is not tied to any one
        /// desktop_id value.
        /// </summary>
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

        /// <summary>
        /// Motion lighting takes no save_type, so the caller cannot choose one for this setting.
        /// </summary>
        public static int avoc_get_motion_lighting(int desktop_id, out int value)
        {
            return Interop.AVOC.avoc_get_motion_lighting(desktop_id, out value);
        }

        public static int avoc_set_motion_lighting(int desktop_id, int value)
        {
            return Interop.AVOC.avoc_set_motion_lighting(desktop_id, value);
        }

        /// <summary>
        /// save_type comes before value here to match the interop call, so callers must not copy
        /// the parameter order of the other getters.
        /// </summary>
        public static int avoc_get_eco_sensor(int desktop_id, avoc_save_type_e save_type, out int value)
        {
            return Interop.AVOC.avoc_get_eco_sensor(desktop_id, save_type, out value);
        }

        public static int avoc_set_eco_sensor(int desktop_id, avoc_save_type_e save_type, int value)
        {
            return Interop.AVOC.avoc_set_eco_sensor(desktop_id, save_type, value);
        }

        /// <summary>
        /// EZCal status takes neither desktop_id nor save_type; mode is an on/off enum that the
        /// native side fills through out.
        /// </summary>
        public static int avoc_get_ezcal_status(out avoc_setting_on_off_e mode)
        {
            return Interop.AVOC.avoc_get_ezcal_status(out mode);
        }

        public static int avoc_set_ezcal_status(avoc_setting_on_off_e mode)
        {
            return Interop.AVOC.avoc_set_ezcal_status(mode);
        }

        /// <summary>
        /// condition is an int forwarded unchecked, and the native side fills value through out.
        /// </summary>
        public static int avoc_get_master_value(int condition, out AVOCMasterValue_s value)
        {
            return Interop.AVOC.avoc_get_master_value(condition, out value);
        }

        /// <summary>
        /// value is passed by value, not by ref, so nothing the native side does can replace the
        /// caller's variable.
        /// </summary>
        public static int avoc_set_master_value(int condition, AVOCMasterValue_s value)
        {
            return Interop.AVOC.avoc_set_master_value(condition, value);
        }

    }
}//namespace AVOC
