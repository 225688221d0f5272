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
	    MAX = 9,
	    // The names the multi-view component (080) uses; no saved layout holds a mosaic style.
	    None = NONE,
	    Mosaic = 10,
        // The multi-HDMI cup styles MSView (037) names; no saved layout holds them either.
        DualCupTTV = 11,
        TriCupTRVI = 12,
        TriCupMled = 13,
        FourCupTTV = 14,
        QuadCupTTV = 15,
        QuadCupMled = 16,
        QuadCupTRVI = 17,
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
        FourScreen_1D3_HasMobileApp = FourScreen_Portrait_Large_None,

        // The names the setup app (102) and MSView (037) use. Plain layouts by screen count:
        DPS = CPAP_MM, Screen2_DEFAULT_LL = CPAP_MM, STYLE_NONE_2_LL = CPAP_MM, DualCupTTV = CPAP_MM,
        TRIPLE = ThreeScreen_None_Large_None, Screen3_DEFAULT_LLL = ThreeScreen_None_Large_None,
        STYLE_NONE_3_CUSTOM = ThreeScreen_None_Large_None, TriCupTTV = ThreeScreen_None_Large_None,
        LCUT = FourScreen_None_Large_None, Screen4_DEFAULT_LLLL = FourScreen_None_Large_None,
        STYLE_NONE_4_INSTAVIEW = FourScreen_None_Large_None, FiveCupTTV = FourScreen_None_Large_None,
        UNEVEN = FiveScreen_None_None_None, STYLE_NONE_5_CUSTOM = FiveScreen_None_None_None,
        SevenCupTTV = FiveScreen_None_None_None,
        // with a mobile (portrait) screen among them:
        STYLE_NONE_2_LP = PAM_SL, TriCupTRV = PAM_SL,
        MMOPOSITION = ThreeScreen_Portrait_Large_None, STYLE_NONE_3_CUSTOM_MOBILE = ThreeScreen_Portrait_Large_None,
        QuadCupTTV = ThreeScreen_Portrait_Large_None,
        PAPV = FourScreen_Portrait_Large_None, STYLE_NONE_4_INSTAVIEW_MOBILE = FourScreen_Portrait_Large_None,
        SixCupTRV = FourScreen_Portrait_Large_None,
        MULTIPV = FourScreen_Portrait_None_None,
        STYLE_NONE_2_LS_MOBILE = PAM_LS,
        // even splits and the large/small two-screen layouts:
        SYNCVIEW = ThreeScreen_None_None_None, Screen3_EVEN_LLL = ThreeScreen_None_None_None,
        STYLE_3_CUSTOMLS = ThreeScreen_None_None_None,
        QUAD = FourScreen_None_None_None, Screen4_EVEN_LLLL = FourScreen_None_None_None,
        STYLE_4_SPLIT = FourScreen_None_None_None, FourCupMled = FourScreen_None_None_None,
        STYLE_NONE_2_LS = CPAP_LS, STYLE_NONE_2_SL = CPAP_SL,
        // picture in picture: the small picture at top right, top left, bottom left, bottom right,
        // over the large (LP) or, reversed, under it (PL):
        PIP1 = CPIP_1, PIP_LS_TOPRIGHT_LL = CPIP_1, STYLE_1MAIN_PIP = CPIP_1, Pip = CPIP_1,
        STYLE_FLOATINGPIP_TL_LP = CPIP_2, STYLE_FLOATINGPIP_BL_LP = CPIP_3, STYLE_FLOATINGPIP_BR_LP = CPIP_4,
        PIP2 = PIP_1_REVERSE, STYLE_FLOATINGPIP_TR_PL = PIP_1_REVERSE,
        STYLE_FLOATINGPIP_TL_PL = PIP_2_REVERSE, STYLE_FLOATINGPIP_BL_PL = PIP_3_REVERSE,
        STYLE_FLOATINGPIP_BR_PL = PIP_4_REVERSE
    };
}
