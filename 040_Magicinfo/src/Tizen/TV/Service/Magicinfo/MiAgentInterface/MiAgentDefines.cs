using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.MiAgentInterface
{
    /// <summary>
    /// Numbering is sequential from 0, as the trailing comments show. MIN and MAX are bounds, not
    /// modes, so a valid mode lies strictly between 0 and 17.
    /// </summary>
    public enum enMIScheduleMode
    {
        MI_SCH_MODE_MIN = 0,

        /// <summary>
        /// network content, for normal signage & appliance
        /// </summary>
        MI_SCH_MODE_NETWORK, // 1

        /// <summary>
        /// internal content, for normal signage & appliance
        /// </summary>
        MI_SCH_MODE_LOCAL, // 2

        /// <summary>
        /// autoplay schedule from internal storage
        /// </summary>
        MI_SCH_MODE_INTERNAL_AUTOPLAY, // 3

                                       /// <summary>
                                       /// autoplay schedule from usb storage
                                       /// </summary>
        MI_SCH_MODE_USB_AUTOPLAY, // 4

        /// <summary>
        /// deployment content, for normal signage
        /// </summary>
        MI_SCH_DCM_DEPLOY_TO_INTERNAL, // 5
        /// <summary>
        /// Deployment to usb storage, the counterpart of value 5.
        /// </summary>
        MI_SCH_DCM_DEPLOY_TO_USB, // 6

        /// <summary>
        /// template schedule, for normal signage
        /// </summary>
        MI_SCH_MODE_TEMPLATE, // 7

        /// <summary>
        /// brochure content from user home, for normal signage
        /// </summary>
        MI_SCH_MODE_BROCHURE, // 8

        /// <summary>
        /// select play mode from user home application, for appliance
        /// </summary>
        MI_SCH_SELECT_PLAY, // 9

        /// <summary>
        /// direct play mode from user home application, for normal signage
        /// </summary>
        MI_SCH_DIRECT_PLAY, // 10

        /// <summary>
        /// ontimer select play, for appliance(=MI_SCH_SELECT_PLAY)
        /// </summary>
        MI_SCH_ONTIMER_SELECT_PLAY, // 11

        /// <summary>
        /// normal play (real-time) from user home application for Brochure, for normal signage
        /// </summary>
        MI_SCH_MODE_BROCHURE_PLAY, // 12

        /// <summary>
        /// slideshow from user home application for Brochure, for normal signage
        /// </summary>
        MI_SCH_MODE_BROCHURE_SLIDESHOW, // 13

        /// <summary>
        /// Multi-channel schedule from internal storage.
        /// </summary>
        MI_SCH_MULTI_CH_MODE_INTERNAL, // 14

        /// <summary>
        /// Multi-channel schedule from usb storage.
        /// </summary>
        MI_SCH_MULTI_CH_MODE_USB, // 15

        /// <summary>
        /// magicinfo-slide autoplay schedule from internal storage
        /// </summary>
        MI_SCH_MODE_MAGICINFOSLIDE_AUTOPLAY, // 16

        /// <summary>
        /// Adding a mode before this member raises MAX, so it must stay last.
        /// </summary>
        MI_SCH_MODE_MAX // 17
    }

    /// <summary>
    /// The field order here is the native layout. Each string marshals as an ANSI char pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct FileContent
    {
        public string strFilePath;
        public string strfilename;
        public string strcontent;
        public string strduration;
        /// <summary>
        /// A plain int. Unlike strduration it is not a string.
        /// </summary>
        public int DurationOfFile;
    }

    //===========================================================================
    // Local Settings
    //===========================================================================
    public enum eLocalModePath
    {
        // Local Setting CMD
        NO_LAST_PLAY = 0,
        /// <summary>
        /// Value 1, with 0 reserved for no last play.
        /// </summary>
        ePathInternal,
        ePathUSB
    }
}
