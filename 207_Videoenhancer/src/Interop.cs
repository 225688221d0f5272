/*
 * Declares the native entry points of libvideoenhance.so that the public Videoenhancer wrappers
 * call, each using the C calling convention and returning the library's int status code. Enum
 * arguments are passed by value as their underlying integers. Out parameters receive values that
 * the native side writes through a pointer. The two frame-backlight calls exchange arrays of
 * VEPPIFrameUserBacklightParam_t entries.
 */
using System;
using System.Runtime.InteropServices;

internal static class Interop
{
    internal static class Videoenhancer
    {
        /// <summary>
        /// Shared library name used by every import below; the runtime loads it at the first call
        /// that needs it.
        /// </summary>
        private const string name = "libvideoenhance.so";
        [DllImport(name, EntryPoint = "ve_set_aging_pattern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeSetAgingPattern(Tizen.TV.System.Videoenhancer.VideoenhancerEnum.VEPPIPanelAgingPattern_k aging_patt);


        /// <summary>
        /// The native function writes the requested option's value through the pointer behind
        /// value.
        /// </summary>
        [DllImport(name, EntryPoint = "ve_get_panel_config_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeGetPanelConfigType(Tizen.TV.System.Videoenhancer.VideoenhancerEnum.VEPPIOptionType_k option, out int value);


        [DllImport(name, EntryPoint = "ve_set_frc_pattern", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeSetFrcPattern(Tizen.TV.System.Videoenhancer.VideoenhancerEnum.VEPPIFRCPatternType_k frcpattern, int on_off);


        [DllImport(name, EntryPoint = "ve_set_factory_onoff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeSetFactoryOnoff(int on_off);


        [DllImport(name, EntryPoint = "ve_set_limit_bright_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeSetLimitBrightMode(int on_off);


        [DllImport(name, EntryPoint = "ve_set_light_contents_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeSetLightContentsInfo(int limit_lux);


        [DllImport(name, EntryPoint = "ve_get_sensor_detected", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeGetSensorDetected(out int status);


        /// <summary>
        /// The native side fills the whole struct, so the managed struct's field layout must match
        /// the native one.
        /// </summary>
        [DllImport(name, EntryPoint = "ve_get_colorsensor_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeGetColorsensorInfo(out Tizen.TV.System.Videoenhancer.VideoenhancerEnum.VEPPIColorSensorInfo_t status);


        [DllImport(name, EntryPoint = "ve_set_lifestyle_enhance", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeSetLifestyleEnhance(Tizen.TV.System.Videoenhancer.VideoenhancerEnum.VEPPILifeStyleType_k app_type_info);


        [DllImport(name, EntryPoint = "ve_set_ambient_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeSetAmbientMode(int on_off);


        /// <summary>
        /// The array is passed as a pointer to its first element; entries are packed 8-byte pairs,
        /// and the native side learns the count only from its own rules.
        /// </summary>
        [DllImport(name, EntryPoint = "ve_set_framecurveinfo", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeSetFrameCurveInfo(Tizen.TV.System.Videoenhancer.VideoenhancerEnum.VEPPIFrameUserBacklightParam_t[] userinfo, [MarshalAs(UnmanagedType.I4)] int osdrange);


        /// <summary>
        /// newuserinfo receives a native pointer; the wrapper reads 21 consecutive entries from it.
        /// </summary>
        [DllImport(name, EntryPoint = "ve_set_framebacklight", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CsVeSetFrameBacklight([MarshalAs(UnmanagedType.I4)] int controlOSD, out IntPtr newuserinfo);
    }
}
