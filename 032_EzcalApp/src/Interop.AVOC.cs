/*
 * Declares the C# entry points into the native libavoc.so library, which reads and writes display
 * picture settings such as gamma, backlight, white balance, color space, motion and HDR options.
 * Each extern is bound with DllImport using the cdecl calling convention. The runtime loads the
 * library on the first call and resolves each entry point by its exact name, throwing
 * DllNotFoundException or EntryPointNotFoundException if either is absent. Getters hand back their
 * reading through out or ref parameters and report status through the return value, which is
 * either a raw 32-bit int or the avoc_error_e enum. The class holds no state besides the library
 * name, so any ordering between calls is left to callers and to the native library.
 */
using System.Runtime.InteropServices;
using EzcalApp.ExternalLib.AVOC;

/// <summary>
/// Declared outside any namespace, so code anywhere in the assembly reaches these bindings as
/// Interop.AVOC; being internal, it is not exposed to other assemblies.
/// </summary>
internal static class Interop
{
    /// <summary>
    /// The enum and struct types in these signatures come from the imported
    /// EzcalApp.ExternalLib.AVOC namespace. The marshaller copies them across by layout, so their
    /// sizes, field order and underlying integer types must match the native declarations, or
    /// values will be read at the wrong offsets.
    /// </summary>
    internal static class AVOC
    {
        ///<summary>Library name which is used by Interop class..</summary>
        private const string avocname = "libavoc.so";

        /// <summary>
        /// Native code fills a marshalled buffer, and the marshaller copies it back into the
        /// managed struct after the call returns. The returned 32-bit int is the call's status,
        /// separate from the struct contents.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_color_sensor_info(
            [Out][MarshalAs(UnmanagedType.Struct)] out avoc_color_sensor_info_s color_sensor);

        /// <summary>
        /// Takes no desktop id, unlike the per-interval calls below. Those calls take an interval
        /// index as a separate argument, so the interval value set here and the values stored per
        /// interval are handled by different entry points.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_20p_white_balance_interval([MarshalAs(UnmanagedType.I4)] int interval,
            avoc_save_type_e save_type);

        /// <summary>
        /// The marshaller passes the out int as a pointer to a 4-byte integer. Because of [Out],
        /// nothing is copied in, so the variable's prior content is irrelevant and only what native
        /// code writes comes back.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_20p_white_balance_interval(
            [Out][MarshalAs(UnmanagedType.I4)] out int interval,
            avoc_save_type_e save_type);

        /// <summary>
        /// The first argument selects the desktop by integer id, as in many of the get/set pairs
        /// below. The gamma reading comes back through the out int, not the return value, which
        /// carries only the status.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_gamma(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// The value is passed by value as a 4-byte int. This binding performs no range check, so
        /// whatever limits apply are left to the native library and its returned status.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_gamma(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Backlight has the same shape as gamma: desktop id, an out int for the reading, a save
        /// type, and a 32-bit status return.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_backlight(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_backlight(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_brightness(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I1)] out char value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Uses the same one-byte marshalling as the getter. Native code receives the char's
        /// numeric value, not a glyph, so pass (char)level: passing the digit character '5' would
        /// arrive as 53, not 5.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_brightness(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I1)] char value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Contrast, and below it sharpness, color tint, blur reduction and juddler reduction, use
        /// the same char-as-I1 convention as brightness. Each getter is paired with a setter that
        /// has the same argument order.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_contrast(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I1)] out char value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_contrast(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I1)] char value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_sharpness(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I1)] out char value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_sharpness(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I1)] char value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_color_tint(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I1)] out char value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_color_tint(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I1)] char value,
            avoc_save_type_e save_type);

        /// <summary>
        /// The tone mode comes back as avoc_color_tone_mode_e with no MarshalAs, so it crosses as
        /// the enum's underlying integer. Native code can therefore write a number that matches no
        /// named member, and callers see it as an unnamed enum value rather than an error.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_color_tone_mode(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_color_tone_mode_e value,
            avoc_save_type_e save_type);

        /// <summary>
        /// The enum is passed as its underlying integer. Casting an arbitrary int to
        /// avoc_color_tone_mode_e compiles, so nothing on the managed side limits the value to
        /// named members.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_color_tone_mode(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_color_tone_mode_e value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Unlike many getters here, this one takes no save type. The whole white-balance set
        /// arrives in one avoc_tpt_wb_s struct, which the marshaller copies back from native memory
        /// after the call.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_white_balance(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.Struct)] out avoc_tpt_wb_s wb);

        /// <summary>
        /// The struct is passed by reference with [In][Out]. Its fields are copied to native code
        /// and copied back on return, so any adjustment native code makes is visible in the
        /// caller's variable afterwards.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_white_balance(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [In][Out][MarshalAs(UnmanagedType.Struct)] ref avoc_tpt_wb_s wb);

        /// <summary>
        /// Takes only the desktop id, with no save type or value, so this binding gives the caller
        /// no say in what the white balance is reset to.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_reset_white_balance(
            [MarshalAs(UnmanagedType.I4)] int desktop_id);

        /// <summary>
        /// The configuration is read into an avoc_color_space_custom_config_e. Like the other enum
        /// getters, it can carry a number outside the enum's named members if native code writes
        /// one.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_color_space_config(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_color_space_custom_config_e config,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_color_space_config(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_color_space_custom_config_e config,
            avoc_save_type_e save_type);

        /// <summary>
        /// The color argument is a plain int, not an enum, and the custom RGB calls below take the
        /// same int color argument. Valid numbers are whatever the native library accepts.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_reset_color_space(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I4)] int color);

        /// <summary>
        /// Reads the custom coordinates for one color into avoc_tpt_rgb_s, selected by desktop id
        /// and the int color argument. Like the white-balance getter, it takes no save type.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_color_space_custom_rgb(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I4)] int color,
            [Out][MarshalAs(UnmanagedType.Struct)] out avoc_tpt_rgb_s rgb);

        /// <summary>
        /// A struct passed by ref with no explicit direction attributes is marshalled in and out by
        /// default. The caller's rgb is copied to native code and then updated with whatever native
        /// code leaves in it.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_color_space_custom_rgb(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I4)] int color,
            [MarshalAs(UnmanagedType.Struct)] ref avoc_tpt_rgb_s rgb);

        /// <summary>
        /// Addresses a single cell: the interval index and an avoc_rgb_e channel select it, and the
        /// reading comes back in the out int. Reading a whole table therefore takes one call per
        /// interval per channel member; for example, 10 intervals and 3 channel members give 30
        /// calls.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_20p_white_balance_by_interval(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I4)] int interval,
            avoc_rgb_e rgb,
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Writes one cell at a time, using the same interval and channel addressing as the getter.
        /// Filling a table means looping over intervals and channels, checking each returned
        /// status.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_20p_white_balance_by_interval(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I4)] int interval,
            avoc_rgb_e rgb,
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// The on/off flag is a raw int here, while the 32-point calls use avoc_setting_on_off_e
        /// and return avoc_error_e. The two families differ in their argument and return types, not
        /// only in their names.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_20p_white_balance(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I4)] out int on_off,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_20p_white_balance(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I4)] int on_off,
            avoc_save_type_e save_type);

        /// <summary>
        /// Dynamic contrast uses avoc_value_e for its value, a different enum from the on/off type
        /// used by the 32-point and ezcal calls.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_dynamic_contrast(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_value_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_dynamic_contrast(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_value_e value,
            avoc_save_type_e save_type);

        /// <summary>
        /// This out parameter has no [Out] attribute, but C# out already implies out-only
        /// marshalling, so it behaves like the attributed getters.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_color_space(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            out avoc_detail_color_space_e space,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_color_space(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_detail_color_space_e space,
            avoc_save_type_e save_type);

        /// <summary>
        /// Takes only the desktop id, with no save type and no selection of which picture settings
        /// are affected.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_reset_picture(
            [MarshalAs(UnmanagedType.I4)] int desktop_id);

        /// <summary>
        /// HDMI black level, LED clear motion, digital clean view, auto motion plus, smart LED and
        /// film mode below all follow the same pattern. Each has a desktop id, its own enum for the
        /// value, and a save type, with a 32-bit status return.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_hdmi_black_level(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_hdmi_black_level_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_hdmi_black_level(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_hdmi_black_level_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_led_clear_motion(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_led_clear_motion_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_led_clear_motion(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_led_clear_motion_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_digital_clean_view(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_digital_clean_view_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_digital_clean_view(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_digital_clean_view_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_auto_motion_plus(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_auto_motion_plus_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_auto_motion_plus(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_auto_motion_plus_e value,
            avoc_save_type_e save_type);


        /// <summary>
        /// Blur reduction uses the one-byte char convention, so the same byte-range rule as
        /// brightness applies to its values.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_blur_reduction(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I1)] out char value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_blur_reduction(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I1)] char value,
            avoc_save_type_e save_type);

        /// <summary>
        /// The juddler reduction pair matches blur reduction exactly: desktop id, one-byte char
        /// value, save type.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_juddler_reduction(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I1)] out char value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_juddler_reduction(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I1)] char value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_smart_led(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_smart_led_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_smart_led(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_smart_led_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_film_mode(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_film_mode_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_film_mode(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_film_mode_e value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Gamma config takes no desktop id, unlike avoc_get_gamma above; only the enum value and a
        /// save type are passed.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_gamma_config(
            [Out] out avoc_gamma_config_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_gamma_config(
            avoc_gamma_config_e value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Motion lighting has neither a save type nor an enum: the value is a plain int per
        /// desktop.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_motion_lighting(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out][MarshalAs(UnmanagedType.I4)] out int value);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_motion_lighting(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [MarshalAs(UnmanagedType.I4)] int value);

        /// <summary>
        /// This getter puts save_type before the out value, the reverse of its sibling getters.
        /// Native arguments are matched by position, so reordering this declaration to match the
        /// others would pass the save type where the output pointer is expected.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_eco_sensor(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_save_type_e save_type,
            [Out][MarshalAs(UnmanagedType.I4)] out int value);

        /// <summary>
        /// Same order as the getter: desktop id, save type, then value. Keep the two in step with
        /// the native prototype rather than with the other setters.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_eco_sensor(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_save_type_e save_type,
            [MarshalAs(UnmanagedType.I4)] int value);

        /// <summary>
        /// Takes no desktop id or save type. The status comes back as an avoc_setting_on_off_e
        /// written by native code.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_ezcal_status(
            [Out] out avoc_setting_on_off_e mode);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_ezcal_status(
            avoc_setting_on_off_e mode);

        /// <summary>
        /// Unlike avoc_set_ezcal_status, this call takes a pMode int before the on/off value. The
        /// int is passed unchecked, so which numbers are valid is up to the native library.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_ezcal_status_by_pmode(
            [MarshalAs(UnmanagedType.I4)] int pMode,
            avoc_setting_on_off_e value);

        /// <summary>
        /// The condition int is passed by value, and the AVOCMasterValue_s struct is filled by
        /// native code and copied back after the call.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_master_value(
            [MarshalAs(UnmanagedType.I4)] int condition,
            [Out][MarshalAs(UnmanagedType.Struct)] out AVOCMasterValue_s value);

        /// <summary>
        /// The struct is passed by value, not by ref, so native code receives a copy and nothing it
        /// changes flows back to the caller. This matches a C parameter declared as the struct
        /// itself rather than a pointer to it.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_master_value(
            [MarshalAs(UnmanagedType.I4)] int condition,
            [MarshalAs(UnmanagedType.Struct)] AVOCMasterValue_s value);

        /// <summary>
        /// From here, several bindings return avoc_error_e instead of an int marked MarshalAs(I4).
        /// The marshaller hands back the enum's underlying integer, so callers compare against
        /// named error members directly, and an unknown code still arrives as an unnamed enum
        /// value.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_32p_white_balance(
            [Out] out avoc_setting_on_off_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_32p_white_balance(
            avoc_setting_on_off_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_32p_white_balance_interval(
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// The 32-point interval setter takes no desktop id, unlike the per-interval 20-point
        /// calls, which take one.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_32p_white_balance_interval(
            [MarshalAs(UnmanagedType.I4)] int interval,
            avoc_save_type_e save_type);

        /// <summary>
        /// Like avoc_get_20p_white_balance_by_interval but without a desktop id: one call reads one
        /// channel of one interval, and the status is typed as avoc_error_e.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_32p_white_balance_by_interval(
            [MarshalAs(UnmanagedType.I4)] int interval,
            avoc_rgb_e rgb,
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_32p_white_balance_by_interval(
            [MarshalAs(UnmanagedType.I4)] int interval,
            avoc_rgb_e rgb,
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Both apply-picture-mode calls take a desktop id and a save type, with the mode exchanged
        /// as avoc_apply_picture_mode_e.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_apply_picture_mode(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            [Out] out avoc_apply_picture_mode_e mode,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_apply_picture_mode(
            [MarshalAs(UnmanagedType.I4)] int desktop_id,
            avoc_apply_picture_mode_e mode,
            avoc_save_type_e save_type);

        /// <summary>
        /// The eye saver getter takes no save type, while the matching setter below requires one.
        /// Reads and writes are therefore not symmetric in their arguments.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_eye_saver_mode(
            [Out] out avoc_eye_saver_mode_e mode);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_eye_saver_mode_with_save_type(
            avoc_eye_saver_mode_e mode,
            avoc_save_type_e save_type);

        /// <summary>
        /// The adaptive picture getter and setter take only the on/off enum, with no desktop id and
        /// no save type.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_adaptive_picture(
            [Out] out avoc_setting_on_off_e onoff);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_adaptive_picture(
            avoc_setting_on_off_e onoff);

        /// <summary>
        /// Color temperature is a plain int with a save type and no desktop id. Values are passed
        /// through unchecked to native code.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_color_temperature(
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_color_temperature(
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// The enhancer active mode value is a plain int. In this file the setter is declared
        /// before the getter, which has no effect on binding.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_enhancer_active_mode(
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_enhancer_active_mode(
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// DICOM, director and HDR10+ modes are plain ints with a save type and no desktop id,
        /// returning a 32-bit status.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_dicom_mode(
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_dicom_mode(
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_director_mode(
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_director_mode(
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_hdr10_plus_mode(
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_hdr10_plus_mode(
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Takes no arguments and has no output parameter, so whatever the check produces is
        /// carried entirely in the returned int.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_check_hdr_tone_mapping();

        /// <summary>
        /// An out int with no attributes still marshals as a pointer to a 4-byte integer, the same
        /// as the attributed getters. This one takes neither a desktop id nor a save type.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_get_hdr_tone_mapping(out int value);

        /// <summary>
        /// Takes only the value, matching the getter's lack of a desktop id and save type.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        internal static extern int avoc_set_hdr_tone_mapping([MarshalAs(UnmanagedType.I4)] int value);

        /// <summary>
        /// Color effect on/off takes only the enum, with no desktop id or save type, and its status
        /// is typed as avoc_error_e.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_color_effect_on_off(
            [Out] out avoc_setting_on_off_e value);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_color_effect_on_off(
            avoc_setting_on_off_e value);

        /// <summary>
        /// The two ints are passed positionally, from then to. Swapping the arguments reverses the
        /// copy direction that the parameter names describe.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_picture_mode_default_value_to_current_value(
            [MarshalAs(UnmanagedType.I4)] int from,
            [MarshalAs(UnmanagedType.I4)] int to);

        /// <summary>
        /// Same from/to argument order as the default-value copy above, but this entry point copies
        /// current values rather than defaults, according to its name.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_picture_mode_current_value_to_current_value(
            [MarshalAs(UnmanagedType.I4)] int from,
            [MarshalAs(UnmanagedType.I4)] int to);

        /// <summary>
        /// Expert-monitor color temperature uses its own enum and a save type, with no desktop id.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_color_temperature_expert_monitor(
            [Out] out avoc_color_temperature_expert_monitor_e value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_color_temperature_expert_monitor(
            avoc_color_temperature_expert_monitor_e value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Takes no arguments, and its result comes back only through the avoc_error_e return
        /// value.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_check_gamma_expert_monitor();

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_gamma_expert_monitor(
            [Out][MarshalAs(UnmanagedType.I4)] out int value,
            avoc_save_type_e save_type);

        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_gamma_expert_monitor(
            [MarshalAs(UnmanagedType.I4)] int value,
            avoc_save_type_e save_type);

        /// <summary>
        /// Takes no desktop id or save type. The int color argument selects which entry is read
        /// into the avoc_tpt_rgb_s struct.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_get_color_space_expert_monitor(
            [MarshalAs(UnmanagedType.I4)] int color,
            [Out][MarshalAs(UnmanagedType.Struct)] out avoc_tpt_rgb_s rgb);

        /// <summary>
        /// A struct passed by ref defaults to in/out marshalling, so any values native code leaves
        /// in rgb are copied back into the caller's variable.
        /// </summary>
        [DllImport(avocname, CallingConvention = CallingConvention.Cdecl)]
        internal static extern avoc_error_e avoc_set_color_space_expert_monitor(
            [MarshalAs(UnmanagedType.I4)] int color,
            [MarshalAs(UnmanagedType.Struct)] ref avoc_tpt_rgb_s rgb);
    }
}
