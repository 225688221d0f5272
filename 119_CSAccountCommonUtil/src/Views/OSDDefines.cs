/*
 * Holds shared layout constants for the views, based on a 240 by 135 reference screen. It covers
 * sizes for popups, entries, buttons, PIN screens and toasts, along with font family names and
 * theme color preset keys. Several positions are derived from other fields when the type
 * initializes, and a few values are copied from OSDDefinesSub. Static readonly fields initialize
 * in textual order, so a derived value must stay below the fields it reads, or it will be computed
 * from zero.
 */
using Tizen.NUI;
namespace CSAccount.Common_Util.Views
{
    public static class OSDDefines
    {
        /// <summary>
        /// One shared Color instance, black at half opacity; the field is assignable, so a new
        /// value replaces it for every later reader.
        /// </summary>
        public static Tizen.NUI.Color DimColor = new Tizen.NUI.Color(0.0f, 0.0f, 0.0f, 0.5f);
        /// <summary>
        /// Reference screen size; the centered positions below are computed from it.
        /// </summary>
        public static readonly int SCREEN_W = 240;
        public static readonly int SCREEN_H = 135;

        // popup title height
        public static readonly int TITLE_AREA_STACKUP1_H = 46;
        public static readonly int TITLE_AREA_STACKUP3_H = 51;

        /// <summary>
        /// Copied from OSDDefinesSub when this type initializes, which gives 166.
        /// </summary>
        public static readonly int IME_ENTRY_W = OSDDefinesSub.IME_ENTRY_W;
        public static readonly int IME_ENTRY_NORMAL_W = 168;
        public static readonly int IME_ENTRY_H = 18;

        public static readonly int IME_H = 66; // ime box height

        public static readonly int GUIDE_LAYOUT_PADDING = 5;
        public static readonly int GUIDE_LAYOUT_PADDING_TOP = 2;

        /// <summary>
        /// Font family names, one for each numbered weight suffix.
        /// </summary>
        public static readonly string TEXT_FONTFAMILY_ONE700 = "QuavilorOneUI_700";
        public static readonly string TEXT_FONTFAMILY_ONE600 = "QuavilorOneUI_600";
        public static readonly string TEXT_FONTFAMILY_ONE500 = "QuavilorOneUI_500";
        public static readonly string TEXT_FONTFAMILY_ONE400 = "QuavilorOneUI_400";
        public static readonly string TEXT_FONTFAMILY_ONE300 = "QuavilorOneUI_300";
        public static readonly string TEXT_FONTFAMILY_ONE200 = "QuavilorOneUI_200";

        //QuavilorOne Render Color Preset
#pragma warning disable 0169, 0414
        public static readonly string RED5100 = "CC_Point5100";
        /// <summary>
        /// Color preset keys; a constant's name does not always match its key, for example WHITE180
        /// holds "CC_Basic180".
        /// </summary>
        public static readonly string WHITE180 = "CC_Basic180";
        public static readonly string BASIC170 = "CC_Basic170";
        public static readonly string BASIC160 = "CC_Basic160";
        public static readonly string BASIC150 = "CC_Basic150";
        public static readonly string BASIC190 = "CC_Basic190";
        public static readonly string BASIC1100 = "CC_Basic1100";
        public static readonly string POINT3100 = "CC_Point3100";
        public static readonly string POINT1100 = "CC_Point1100";
        public static readonly string CPINFO190 = "CP_Info190";
#pragma warning restore 0169, 0414

        //Common Loading
        public static readonly int COMMON_LOADING_W = 15;
        public static readonly int COMMON_LOADING_H = 15;
        /// <summary>
        /// Centered on the reference screen using integer division: (240 - 15) / 2 = 112, and Y is
        /// (135 - 15) / 2 = 60.
        /// </summary>
        public static readonly int COMMON_LOADING_X = (SCREEN_W - COMMON_LOADING_W) / 2;
        public static readonly int COMMON_LOADING_Y = (SCREEN_H - COMMON_LOADING_H) / 2;

        public static readonly int COMMON_POPUP_W = 121;
        public static readonly int COMMON_POPUP_H = 54;
        /// <summary>
        /// (240 - 121) / 2 = 59 after truncation; Y is (135 - 54) / 2 = 40.
        /// </summary>
        public static readonly int COMMON_POPUP_X = (SCREEN_W - COMMON_POPUP_W) / 2;
        public static readonly int COMMON_POPUP_Y = (SCREEN_H - COMMON_POPUP_H) / 2;
        public static readonly int COMMON_POPUP_DESCRIPTION_X = 60;
        public static readonly int COMMON_POPUP_DESCRIPTION_Y = 120;
        public static readonly int COMMON_POPUP_EXCLUDE_DESCRIPTION_H = 24;
        public static readonly int COMMON_TITLE_W_MIN = 119;
        public static readonly int COMMON_TITLE_W_MAX = 219;

        public static readonly int COMMON_BG1_TITLE_H = 20;
        public static readonly int COMMON_BG1_TITLE_H_MAX = 32;

        public static readonly int COMMON_BG1_SUBTITLE1_H = 7;
        public static readonly int COMMON_BG1_SUBTITLE1_H_MAX_L = 29;
        public static readonly int COMMON_BG1_SUBTITLE1_H_MAX_P = 42;

        public static readonly int COMMON_BG1_SUBTITLE2_H = 5;
        public static readonly int COMMON_BG1_SUBTITLE2_H_MAX = 10;

        public static readonly int ENTRY_INPUTFIELD_H = 8;
        public static readonly int ENTRY_INPUTFIELD_W_NORMAL = 155;
        /// <summary>
        /// Taken from OSDDefinesSub, as are ENTRY_INPUTFIELD_W_NORMAL_P and ENTRY_COUNT_W below.
        /// </summary>
        public static readonly int ENTRY_INPUTFIELD_W_PASSWD = OSDDefinesSub.ENTRY_INPUTFIELD_W_PASSWD;
#pragma warning disable 0169
        public static readonly int ENTRY_INPUTFIELD_W_PASSWD_P = 58;
#pragma warning restore 0169
        public static readonly int ENTRY_INPUTFIELD_W_NORMAL_P = OSDDefinesSub.ENTRY_INPUTFIELD_W_NORMAL_P;

        public static readonly int ENTRY_CHECKBOX_W = 36;
        public static readonly int ENTRY_CHECKBOX_H = 8;
        public static readonly int ENTRY_COUNT_W = OSDDefinesSub.ENTRY_COUNT_W;
        public static readonly int ENTRY_COUNT_H = 5;

        public static readonly int COMMON_GUIDE_TEXT_W = 189;
        public static readonly int COMMON_GUIDE_TEXT_H = 6;
        /// <summary>
        /// Half the text width: 189 / 2 = 94 after truncation.
        /// </summary>
        public static readonly int COMMON_GUIDE_TEXT_X = (COMMON_GUIDE_TEXT_W / 2);
        /// <summary>
        /// 839 plus half the height: 839 + 6 / 2 = 842.
        /// </summary>
        public static readonly int COMMON_GUIDE_TEXT_Y = (839 + (COMMON_GUIDE_TEXT_H / 2));

        public static readonly int SUBSCRIPTION_GUIDE_TEXT_H = 12;
        /// <summary>
        /// 819 + 12 / 2 = 825.
        /// </summary>
        public static readonly int SUBSCRIPTION_GUIDE_TEXT_Y = (819 + (SUBSCRIPTION_GUIDE_TEXT_H / 2));

        public static readonly int COMMON_NORMAL_BTN_W = 49;
        public static readonly int COMMON_NORMAL_BTN_H = 9;
        public static readonly int COMMON_SMALL_BTN_W = 33;
        public static readonly int COMMON_SMALL_BTN_H = 9;
        public static readonly int COMMON_BOTTOM_BTN_GAP = 1;
        public static readonly int COMMON_BOTTOM_BTN_Y = 0;

        public static readonly int PIN_COMMON_W_MIN = 49;
        public static readonly int PIN_COMMON_W = 121;
        public static readonly int PIN_COMMON_H = 24;

        public static readonly int PIN_POPUP_H = 82;
        public static readonly int PIN_INVALID_POPUP_H = 82;
        public static readonly int PIN_SETUP_POPUP_H = 98;

        public static readonly int COMMON_VERSION_W = 1548;
        public static readonly int COMMON_VERSION_H = 40;
        /// <summary>
        /// Horizontal center of the reference screen: 240 / 2 = 120.
        /// </summary>
        public static readonly int COMMON_VERSION_X = (SCREEN_W / 2);
#pragma warning disable 0169
        /// <summary>
        /// 135 - 54 - 40 / 2 = 61.
        /// </summary>
        public static readonly int COMMON_VERSION_Y = (SCREEN_H - 54 - (COMMON_VERSION_H / 2));
#pragma warning restore 0169

        public static readonly int TOAST_W = 47;
        public static readonly int TOAST_ONE_LINE_H = 16;
        public static readonly int TOAST_TWO_LINE_H = 22;
        public static readonly int TOAST_OFFSET = 5;
        public static readonly int TOAST_MIN_W = 40;
        public static readonly int TOAST_MAX_W = 135;

        public static readonly int BtnWidthInOOBE = 25;
    }
}
