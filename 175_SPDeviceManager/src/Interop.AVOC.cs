/*
 * Declares the P/Invoke entry points into libavoc.so inside the nested AVOC class of the partial
 * Interop class, each with the cdecl convention and an int status return. Most settings come as
 * get/set pairs keyed by desktop_id and avoc_save_type_e: getters hand back their value through an
 * out parameter, setters take it by value. Structs and enums from the AVOC namespace cross the
 * boundary as they are, so their layouts must match the native side. The library is loaded on the
 * first call, and a missing library or symbol surfaces then as DllNotFoundException or
 * EntryPointNotFoundException.
 */
using System.Runtime.InteropServices;
using SPDeviceManager.ExternalLib.AVOC;

static internal partial class Interop
{
    internal static class AVOC
    {
        /// <summary>
        /// Every import below names this constant, so changing it redirects all AVOC calls at once;
        /// the name is resolved through the usual shared-library search on first use.
        /// </summary>
        private const string avocname = "libavoc.so";

        /// <summary>
        /// Takes no desktop_id; the native side writes the whole avoc_color_sensor_info_s through
        /// the out pointer, and the int result is the call's only status.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_sensor_info(out avoc_color_sensor_info_s color_sensor);

        /// <summary>
        /// The 20-point white balance interval pair takes no desktop_id, unlike the per-interval
        /// getters and setters further down.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_20p_white_balance_interval(int interval, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_20p_white_balance_interval(out int interval, avoc_save_type_e save_type);

        /// <summary>
        /// Cdecl matches arguments by position only, so each declaration must keep the native
        /// parameter order: here desktop_id first, value second, save_type last.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_gamma(int desktop_id, out int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_gamma(int desktop_id, int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_backlight(int desktop_id, out int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_backlight(int desktop_id, int value, avoc_save_type_e save_type);

        /// <summary>
        /// C# char is 16 bits, but under the default ANSI charset P/Invoke marshals it as one
        /// native byte; this holds for every char-typed level here and below, so numeric levels are
        /// passed as (char)n.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_brightness(int desktop_id, out char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_brightness(int desktop_id, char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_contrast(int desktop_id, out char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_contrast(int desktop_id, char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_sharpness(int desktop_id, out char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_sharpness(int desktop_id, char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_tint(int desktop_id, out char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_tint(int desktop_id, char value, avoc_save_type_e save_type);

        /// <summary>
        /// Enum parameters marshal as their underlying int, so any int cast to
        /// avoc_color_tone_mode_e, AVOC_COLOR_TONE_INVALID (-1) included, reaches the native side
        /// unchecked, and a getter may return a number with no named member.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_tone_mode(int desktop_id, out avoc_color_tone_mode_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_tone_mode(int desktop_id, avoc_color_tone_mode_e value, avoc_save_type_e save_type);

        /// <summary>
        /// The getter receives avoc_tpt_wb_s through an out pointer; the setter's [In, Out] ref
        /// copies the caller's struct to native memory and back, so values the native side writes
        /// show up in the caller's variable.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_white_balance(int desktop_id, out avoc_tpt_wb_s wb);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_white_balance(int desktop_id, [In, Out] ref avoc_tpt_wb_s wb);

        /// <summary>
        /// The reset calls take only desktop_id, with no save_type argument, unlike the getters and
        /// setters.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_reset_white_balance(int desktop_id);

        /// <summary>
        /// The config travels as avoc_color_space_custom_config_e here, while the reset and
        /// custom_rgb calls below take color as a plain int, so an enum member needs an explicit
        /// cast there.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_space_config(int desktop_id, out avoc_color_space_custom_config_e config, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_space_config(int desktop_id, avoc_color_space_custom_config_e config, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_reset_color_space(int desktop_id, int color);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_space_custom_rgb(int desktop_id, int color, out avoc_tpt_rgb_s rgb);

        /// <summary>
        /// Plain ref passes the caller's avoc_tpt_rgb_s by address for the call, so the native
        /// setter reads the caller's values and any write it makes lands back in the caller's
        /// variable.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_space_custom_rgb(int desktop_id, int color, ref avoc_tpt_rgb_s rgb);

        /// <summary>
        /// Each call addresses one interval and one avoc_rgb_e channel, so covering several
        /// channels at one interval takes one call per channel.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_20p_white_balance_by_interval(int desktop_id, int interval, avoc_rgb_e rgb, out int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_20p_white_balance_by_interval(int desktop_id, int interval, avoc_rgb_e rgb, int value, avoc_save_type_e save_type);

        /// <summary>
        /// on_off is a plain int; nothing at this layer restricts it to 0 or 1.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_20p_white_balance(int desktop_id, out int on_off, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_20p_white_balance(int desktop_id, int on_off, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_dynamic_contrast(int desktop_id, out avoc_value_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_dynamic_contrast(int desktop_id, avoc_value_e value, avoc_save_type_e save_type);

        /// <summary>
        /// avoc_detail_color_space_e members keep their sparse numbers when marshaled, so a cast
        /// from a contiguous index would send the wrong space.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_space(int desktop_id, out avoc_detail_color_space_e space, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_space(int desktop_id, avoc_detail_color_space_e space, avoc_save_type_e save_type);

        /// <summary>
        /// Takes only desktop_id and returns the int status like every other import.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_reset_picture(int desktop_id);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_hdmi_black_level(int desktop_id, out avoc_hdmi_black_level_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_hdmi_black_level(int desktop_id, avoc_hdmi_black_level_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_led_clear_motion(int desktop_id, out avoc_led_clear_motion_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_led_clear_motion(int desktop_id, avoc_led_clear_motion_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_digital_clean_view(int desktop_id, out avoc_digital_clean_view_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_digital_clean_view(int desktop_id, avoc_digital_clean_view_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_auto_motion_plus(int desktop_id, out avoc_auto_motion_plus_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_auto_motion_plus(int desktop_id, avoc_auto_motion_plus_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_blur_reduction(int desktop_id, out char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_blur_reduction(int desktop_id, char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_juddler_reduction(int desktop_id, out char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_juddler_reduction(int desktop_id, char value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_smart_led(int desktop_id, out avoc_smart_led_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_smart_led(int desktop_id, avoc_smart_led_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_film_mode(int desktop_id, out avoc_film_mode_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_film_mode(int desktop_id, avoc_film_mode_e value, avoc_save_type_e save_type);

        /// <summary>
        /// Gamma config takes no desktop_id, unlike avoc_get_gamma and avoc_set_gamma above.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_gamma_config(out avoc_gamma_config_e value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_gamma_config(avoc_gamma_config_e value, avoc_save_type_e save_type);

        /// <summary>
        /// Motion lighting takes neither save_type nor an enum; value is a raw int.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_motion_lighting(int desktop_id, out int value);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_motion_lighting(int desktop_id, int value);

        /// <summary>
        /// The eco sensor pair puts save_type before value, the reverse of most imports here, and
        /// the declared order must follow the native prototype rather than the neighbouring
        /// declarations.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_eco_sensor(int desktop_id, avoc_save_type_e save_type, out int value);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_eco_sensor(int desktop_id, avoc_save_type_e save_type, int value);

        /// <summary>
        /// The ezcal status pair is global: no desktop_id and no save_type.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_ezcal_status(out avoc_setting_on_off_e mode);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_ezcal_status(avoc_setting_on_off_e mode);

        /// <summary>
        /// The getter builds AVOCMasterValue_s from native memory, creating a new managed string
        /// for args from its ten-character buffer.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_master_value(int condition, out AVOCMasterValue_s value);

        /// <summary>
        /// The struct is passed by value: a marshaled copy, with args converted into its fixed
        /// buffer, goes to the native side, and nothing the native code changes comes back to the
        /// caller.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_master_value(int condition, AVOCMasterValue_s value);

        /// <summary>
        /// This pair and the ones below take no desktop_id, only the value and save_type.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_temperature(out int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_temperature(int value, avoc_save_type_e save_type);

        /// <summary>
        /// Here the setter is declared before its getter; order of declaration has no effect on
        /// binding, as each import resolves by its own name.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_enhancer_active_mode(int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_enhancer_active_mode(out int value, avoc_save_type_e save_type);

        /// <summary>
        /// The dicom, director and hdr10_plus modes are raw ints, so no enum limits the accepted
        /// values at this layer.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_dicom_mode(out int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_dicom_mode(int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_director_mode(out int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_director_mode(int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_hdr10_plus_mode(out int value, avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_hdr10_plus_mode(int value, avoc_save_type_e save_type);
    }
}
