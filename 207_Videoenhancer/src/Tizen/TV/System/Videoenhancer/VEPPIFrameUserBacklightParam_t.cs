/*
 * Defines the packed two-int entry exchanged with the native frame-backlight calls, one entry per
 * OSD level.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Videoenhancer
{
    namespace VideoenhancerEnum
    {
        /// <summary>
        /// With sequential layout and Pack=1, the struct is 8 bytes with osd_level first, so
        /// wrappers step native buffers by 8 bytes per entry.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [global::System.ComponentModel.DescriptionAttribute("@So : libvideoenhance.so" + "@Function : ve_get_size_of_VE_PPI_Frame_User_Backlight_Param")]
        public struct VEPPIFrameUserBacklightParam_t
        {

            [MarshalAs(UnmanagedType.I4)]
            public int osd_level;

            [MarshalAs(UnmanagedType.I4)]
            public int user_controled;

            public VEPPIFrameUserBacklightParam_t(int osd_level, int user_controled)
            {
                this.osd_level = osd_level;
                this.user_controled = user_controled;
            }
        };
    }
}
