using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Videoenhancer
{
    // The types the wrapper and its callers name that the part does not hold: the names are those the
    // API comments of Videoenhancer.cs list, in their order.
    namespace VideoenhancerEnum
    {
        public enum VEPPIPanelAgingPattern_k
        {
            VE_PPI_PANEL_AGING_PARTTEN_NORMAL,
            VE_PPI_PANEL_AGING_PARTTEN_192X256,
            VE_PPI_PANEL_AGING_PARTTEN_RANDOM,
            VE_PPI_PANEL_AGING_PARTTEN_SHINE,
            VE_PPI_PANEL_AGING_PARTTEN_COLT,
            VE_PPI_PANEL_AGING_PARTTEN_64X256,
            VE_PPI_PANEL_AGING_PARTTEN_NONE,
        }

        public enum VEPPIOptionType_k
        {
            VE_PPI_OPTION_TYPE_VRR_PARAMATERS,
        }

        public enum VEPPIFRCPatternType_k
        {
            VE_PPI_FRC_PATTERN_PTRN_NORMAL,
        }

        public enum VEPPILifeStyleType_k
        {
            VE_PPI_LIFE_STYLE_NONE,
        }

        /// <summary>
        /// The colour sensor reading the native side writes: the raw red, green, blue and infrared ADC
        /// channels, illuminance (lux) and colour temperature.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VEPPIColorSensorInfo_t
        {
            public int iRedADC;
            public int iGreenADC;
            public int iBlueADC;
            public int iIRADC;
            public int iLux;
            public int iCCT;
        }
    }
}
