/*
 * Holds the shared enumerations for list types, input sources, multi-view layouts, screen kinds
 * and positions, rotation, resolution and start style; most use implicit values numbered from
 * zero, so member order is part of their meaning.
 */
namespace MultiViewSetupApp
{
    public enum ItemListType
    {
        NONE,
        APP_LIST,
        MOBILE_LIST
    }

    /// <summary>
    /// Numeric values are not contiguous, and the StringValue attribute attaches a display label to
    /// most members; Undefined, TV, HDMIPBP and USBCAM carry no label.
    /// </summary>
    public enum SourceType
    {
        Undefined = -1,
        TV = 0,

        [StringValue("AV1")]
        AV1 = 1,

        [StringValue("AV2")]
        AV2 = 2,

        [StringValue("AV3")]
        AV3 = 3,

        [StringValue("COMP1")]
        COMP1 = 7,

        [StringValue("COMP2")]
        COMP2 = 8,

        [StringValue("COMP3")]
        COMP3 = 9,

        [StringValue("HDMI1")]
        HDMI1 = 13,

        [StringValue("HDMI2")]
        HDMI2 = 14,

        [StringValue("HDMI3")]
        HDMI3 = 15,

        [StringValue("HDMI4")]
        HDMI4 = 16,

        [StringValue("Playback")]
        PLAYBACK = 29,

        /// <summary>
        /// The DisplayPort member is labeled PC rather than by its own name.
        /// </summary>
        [StringValue("PC")]
        DisplayPort = 33,

        [StringValue("HDMI5")]
        HDMI5 = 38,

        [StringValue("HDMI6")]
        HDMI6 = 39,

        HDMIPBP = 40, // internal source type, apply only software


        [StringValue("USB-C")]
        USB_C = 41,

        ///// NikeM2 only
        [StringValue("HDMI7")]
        HDMI7 = 46,

        [StringValue("HDMI8")]
        HDMI8 = 47,

        ////APP Source
        [StringValue("USB")]
        USB = 53,

        [StringValue("PTP")]
        PTP = 55,

        /// <summary>
        /// These hex values are 56, 57 and 59, continuing after PTP at 55.
        /// </summary>
        [StringValue("Smart View")]
        DLNA = 0x38,

        [StringValue("Video Network")]
        RVU = 0x39,

        [StringValue("Screen Mirroring")]
        WIDI = 0x3B,

        USBCAM = 67
    }

    //values must align with MMOLayout enum in MultiView.cpp
    public enum MMOLayout
    {
        //landscape
        L_Screen2_DEFAULT_LL,
        /// <summary>
        /// Values are implicit, so L_Screen2_DEFAULT_LL is 0, this member is 1 and
        /// P_Screen3_DEFAULT_LLL is 8; inserting or reordering members shifts every later value.
        /// </summary>
        L_PIP_LS_TOPRIGHT_LL,
        L_Screen3_DEFAULT_LLL,
        L_Screen3_EVEN_LLL,
        L_Screen4_DEFAULT_LLLL,
        L_Screen4_EVEN_LLLL,
        //portrait
        P_Screen2_DEFAULT_LL,
        P_PIP_LS_TOPRIGHT_LL,
        P_Screen3_DEFAULT_LLL
    }

    public enum ScreenType
    {
        None = 0,
        Default = 1,
        LS = 2,
        PIP = 3,
        Even = 4,
        OneBig = 5
    }

    public enum MV4KScreenPosition
    {
        NONE, // NikeL, KantSU2
        ALL, // Oscar
        TWOSCREEN_RIGHT, // NikeM2, PontusM
        TWOSCREEN_LEFT, // AOT
    }

    public enum RotationState
    {
        Invalid,
        Landscape,
        Portrait
    }

    /// <summary>
    /// FHD is pinned to 0 and the rest follow in order, so UHD_5K is 7.
    /// </summary>
    public enum ProductMRTResolutionType
    {
        FHD = 0,
        UHD,
        HD,
        UHD_8K,
        DQHD,
        WQHD,
        QHD,
        UHD_5K
    }

    public enum StartStyleEnum
    {
        NONE,
        MMO,
        PRESET,
    }

    public enum ResolutionRatioType
    {
        Invalid,
        Ratio_16_9,
        Ratio_21_9,
        Ratio_32_9,
        Max
    }

    public enum ScreenRotationType
    {
        Invalid,
        Landscape,
        Portrait
    }

    /// <summary>
    /// Each member except TVPLUS and NONE reuses the number of the same-named SourceType member, so
    /// casting between the two enums through int keeps the source; TVPLUS at -2 has no SourceType
    /// counterpart, and NONE equals SourceType.Undefined at -1.
    /// </summary>
    public enum MVSourceType
    {
        TVPLUS = -2,
        NONE = -1,
        TV = (int)SourceType.TV,
        AV1 = (int)SourceType.AV1,
        COMP1 = (int)SourceType.COMP1,
        HDMI1 = (int)SourceType.HDMI1,
        HDMI2 = (int)SourceType.HDMI2,
        HDMI3 = (int)SourceType.HDMI3,
        HDMI4 = (int)SourceType.HDMI4,
        DisplayPort = (int)SourceType.DisplayPort,
        HDMI5 = (int)SourceType.HDMI5,
        HDMI6 = (int)SourceType.HDMI6,
        USB_C = (int)SourceType.USB_C,
        HDMI7 = (int)SourceType.HDMI7,
        HDMI8 = (int)SourceType.HDMI8
    }
}
