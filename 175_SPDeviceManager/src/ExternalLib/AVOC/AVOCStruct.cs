/*
 * Declares the enums and sequential-layout structs that Interop.AVOC passes to and from the native
 * AVOC library. Marshaling copies fields by position and enums as raw ints, so field order, field
 * sizes and enum numbers must stay equal to the native declarations.
 */
using System;
using System.Runtime.InteropServices;

namespace SPDeviceManager.ExternalLib.AVOC
{
    /// <summary>
    /// Seven sequential 32-bit fields make a 28-byte block that avoc_get_color_sensor_info fills;
    /// reordering or retyping one field shifts every later value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct avoc_color_sensor_info_s
    {
        public Int32 iRedADC;
        public Int32 iGreenADC;
        public Int32 iBlueADC;
        public Int32 iWhiteADC;
        public Int32 iIRADC;
        public Int32 iLux;
        public Int32 iCCT;
    }

    public enum avoc_auto_motion_plus_e : int
    {
        AVOC_AUTO_MOTION_PLUS_OFF = 0,
        AVOC_AUTO_MOTION_PLUS_CLEAR = 1,
        AVOC_AUTO_MOTION_PLUS_STANDARD = 2,
        AVOC_AUTO_MOTION_PLUS_SMOOTH = 3,
        AVOC_AUTO_MOTION_PLUS_CUSTOM = 4
    };

    public enum avoc_color_space_custom_config_e : int
    {
        AVOC_COLOR_RED = 0,
        AVOC_COLOR_GREEN = 1,
        AVOC_COLOR_BLUE = 2,
        AVOC_COLOR_YELLOW = 3,
        AVOC_COLOR_CYAN = 4,
        AVOC_COLOR_MAGENTA = 5,
        AVOC_COLOR_LAST = 6
    };

    public enum avoc_color_tone_mode_e : int
    {
        AVOC_COLOR_TONE_INVALID = -1,
        AVOC_COLOR_TONE_OFF = 0,
        AVOC_COLOR_TONE_COOL = 1,
        AVOC_COLOR_TONE_NORMAL = 2,
        AVOC_COLOR_TONE_WARM1 = 3,
        AVOC_COLOR_TONE_WARM2 = 4,

        AVOC_MFM_COLOR_COOL = 5,
        AVOC_MFM_COLOR_WARM = 6,
        AVOC_MFM_COLOR_NORMAL = 7,
        AVOC_MFM_COLOR_CUSTOM = 8,

        AVOC_COLOR_TONE_NATURAL = 9
    };

    /// <summary>
    /// The numbers are sparse (0, 1, 4, 10, 11, 12) and cross the boundary exactly as written.
    /// </summary>
    public enum avoc_detail_color_space_e : int
    {
        AVOC_COLOR_SPACE_AUTO = 0,
        AVOC_COLOR_SPACE_NATIVE = 1,
        AVOC_COLOR_SPACE_CUSTOM = 4,
        AVOC_COLOR_SPACE_DCI_P3 = 10,
        AVOC_COLOR_SPACE_ADOBE_RGB = 11,
        AVOC_COLOR_SPACE_BT709 = 12
    };

    /// <summary>
    /// SET_MASTER_SENSORCONTROL and GET_MASTER_SENSORCONTROL share 200, so ToString on 200 may
    /// print either name. Members are cast to int as the condition argument of
    /// avoc_get_master_value and avoc_set_master_value.
    /// </summary>
    public enum AVOCMasterValue_e:int 
    {
        //# [step form MGA Control]
        SET_MASTER_SENSORCONTROL = 200,
        GET_MASTER_SENSORCONTROL = 200,
        SET_MASTER_MGA = 201,
        GET_MASTER_CALIBRAION_TARGET_INFO = 202,
        GET_MASTER_MGA_TARGET_TYPE = 203,
        GET_MASTER_CAMERA_CAPTURE_SIZE = 205,
        //# [step form MGA Control] Gun2
        SET_MASTER_CONDITION_GRAY_GAIN = 206,
        SET_MASTER_CONDITION_OBBEVAN_MODE = 207,
        GET_MASTER_CONDITION_VE_WCRINDEX = 208
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct AVOCMasterValue_s{
        [MarshalAs( UnmanagedType.I4)]
        public int arg1;
        [MarshalAs( UnmanagedType.I4)]
        public int arg2;
        [MarshalAs( UnmanagedType.I4)]
        public int arg3;
        /// <summary>
        /// ByValTStr embeds a fixed ten-character buffer after the three ints; the terminating null
        /// takes one slot, so longer strings are cut to nine characters when marshaled.
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst=10)]
        public string args;
    };
};
