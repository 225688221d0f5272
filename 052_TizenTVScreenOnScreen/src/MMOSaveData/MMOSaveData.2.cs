using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.MMOSaveData
{
    /// <summary>
    /// Values are stored by number, so existing numbers must not change. MAX marks the end of the
    /// range.
    /// </summary>
    public enum MLEDStyle
    {
	    NONE = 0,
	    LS_TwoScreen = 1,
	    LS_ThreeScreen = 2,
	    LS_FourScreen = 3,
	    MM_TwoScreen = 4,
	    MM_ThreeScreen = 5,
	    MM_FourScreen = 6,
	    RS_TwoScreen = 7,
	    BL_FourScreen = 8,
	    MAX = 9
    };

	/// <summary>
	/// Values are grouped by hundreds. Saved data stores these numbers, so existing values must not
	/// be renumbered.
	/// </summary>
	public enum MMOStyle
    {
        NONE                = 0,

        CPAP_MM             = 1,
        PAM_SL              = 2,
        ThreeScreen_None_Large_None = 3,
        ThreeScreen_Portrait_Large_None      = 4,
        FourScreen_None_Large_None   = 5,
        FourScreen_Portrait_Large_None    = 6,
        FiveScreen_None_None_None    = 7,
        
        PIP_4_REVERSE       = 101,
        FourScreen_None_None_None   = 102,
        FourScreen_Portrait_None_None   = 103,

        CPAP_LS             = 201,
        CPAP_SL             = 202,
        CPIP_1              = 203,
        CPIP_2              = 204,
        CPIP_3              = 205,
        CPIP_4              = 206,
        PIP_1_REVERSE       = 207,
        PIP_2_REVERSE       = 208,
        PIP_3_REVERSE       = 209,
        ThreeScreen_None_None_None = 210,
        PAM_LS              = 301,

        // The names the save-data recovery uses for the styles 1-6: screens by count, with or
        // without a mobile (portrait) screen; FourScreen_1D3 is one large screen and three.
        TwoScreen                   = CPAP_MM,
        TwoScreen_HasMobileApp      = PAM_SL,
        ThreeScreen                 = ThreeScreen_None_Large_None,
        ThreeScreen_HasMobileApp    = ThreeScreen_Portrait_Large_None,
        FourScreen_1D3              = FourScreen_None_Large_None,
        FourScreen_1D3_HasMobileApp = FourScreen_Portrait_Large_None
    };
}
