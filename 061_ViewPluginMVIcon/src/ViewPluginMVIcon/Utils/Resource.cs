/*
 * Holds relative image paths as static strings. All of them except APPICON_MASKING start with the
 * ENTRY_MENU folder. Most names carry no file extension, while APPICON_MASKING and
 * SAVED_DEFAULT_CHANNEL_BG end in .png.
 */
namespace ViewPluginMVIcon.Utils
{
    class Resource
    {
        /// <summary>
        /// Must stay declared first: static initializers run in textual order, so a field placed
        /// above it would concatenate null and get only its own suffix, for example just
        /// "multiview_icon_preview_add".
        /// </summary>
        public static string ENTRY_MENU = "entry_menu/";
        public static string APPICON_MASKING = "appicon_masking/multiview_appicon_masking_448.png";
        /// <summary>
        /// Resolves to "entry_menu/multiview_icon_preview_add" once the class is initialized.
        /// </summary>
        public static string ADD_VIEW_IMG = ENTRY_MENU + "multiview_icon_preview_add";
        public static string SAVED_DEFAULT_CHANNEL_BG = ENTRY_MENU + "icon_bg_sample.png";
        /// <summary>
        /// The fields are public and not readonly, so reassigning ENTRY_MENU at runtime does not
        /// change these already concatenated paths.
        /// </summary>
        public static string SAVED_2SCREENS_MM = ENTRY_MENU + "multiview_saved_2screens_01";
        public static string SAVED_2SCREENS_LS = ENTRY_MENU + "multiview_saved_2screens_02";
        public static string SAVED_2SCREENS_SL = ENTRY_MENU + "multiview_saved_2screens_03";
        /// <summary>
        /// The four picture-in-picture entries differ only in corner: left top, left bottom, right
        /// bottom and right top.
        /// </summary>
        public static string SAVED_2SCREENS_PIP1 = ENTRY_MENU + "multiview_saved_pip_left_top";
        public static string SAVED_2SCREENS_PIP2 = ENTRY_MENU + "multiview_saved_pip_left_btm";
        public static string SAVED_2SCREENS_PIP3 = ENTRY_MENU + "multiview_saved_pip_right_btm";
        public static string SAVED_2SCREENS_PIP4 = ENTRY_MENU + "multiview_saved_pip_right_top";
        public static string SAVED_2SCREENS_WITH_MOBILE = ENTRY_MENU + "multiview_saved_card_2screens_mobile";
        public static string SAVED_3SCREENS = ENTRY_MENU + "multiview_saved_3screens_01";
        public static string SAVED_3SCREENS_EVEN = ENTRY_MENU + "multiview_saved_3screens_02";
        public static string SAVED_3SCREENS_REVERSE = ENTRY_MENU + "multiview_saved_3screens_03";
        public static string SAVED_3SCREENS_WITH_MOBILE = ENTRY_MENU + "multiview_saved_card_3screens_mobile";
        public static string SAVED_4SCREENS = ENTRY_MENU + "multiview_saved_4screens_01";
        public static string SAVED_4SCREENS_WITH_MOBILE = ENTRY_MENU + "multiview_saved_card_4screens_mobile";
        public static string SAVED_4SCREENS_EVEN = ENTRY_MENU + "multiview_saved_4screens_02";
        public static string SAVED_4SCREENS_REVERSE = ENTRY_MENU + "multiview_saved_4screens_03";
        public static string SAVED_5SCREENS = ENTRY_MENU + "multiview_saved_5screens_01";
        public static string SAVED_5SCREENS_ONEBIG = ENTRY_MENU + "multiview_saved_5screens_02";
        public static string SAVED_5SCREENS_REVERSE = ENTRY_MENU + "multiview_saved_5screens_03";
        public static string SAVED_5SCREENS_ONEBIG_REVERSE = ENTRY_MENU + "multiview_saved_5screens_04";
        /// <summary>
        /// The vertical and ultra-wide entries follow the same prefix rule; the ultra-wide files
        /// are numbered 01 and 02 for two screens and 03 and 04 for three.
        /// </summary>
        public static string SAVED_2SCREENS_VERTICAL = ENTRY_MENU + "multiview_saved_v_2screens_01";
        public static string SAVED_2SCREENS_ULTRA_WIDE_TOP = ENTRY_MENU + "multiview_saved_ultrawide_01";
        public static string SAVED_2SCREENS_ULTRA_WIDE_BOTTOM = ENTRY_MENU + "multiview_saved_ultrawide_02";
        public static string SAVED_2SCREENS_VERTICAL_PIP_LEFT_BOTTOM = ENTRY_MENU + "multiview_saved_v_pip_left_btm";
        public static string SAVED_2SCREENS_VERTICAL_PIP_LEFT_TOP = ENTRY_MENU + "multiview_saved_v_pip_left_top";
        public static string SAVED_2SCREENS_VERTICAL_PIP_RIGHT_BOTTOM = ENTRY_MENU + "multiview_saved_v_pip_right_btm";
        public static string SAVED_2SCREENS_VERTICAL_PIP_RIGHT_TOP = ENTRY_MENU + "multiview_saved_v_pip_right_top";
        public static string SAVED_3SCREENS_VERTICAL = ENTRY_MENU + "multiview_saved_v_3screens_01";
        public static string SAVED_3SCREENS_ULTRA_WIDE_TOP = ENTRY_MENU + "multiview_saved_ultrawide_03";
        public static string SAVED_3SCREENS_ULTRA_WIDE_BOTTOM = ENTRY_MENU + "multiview_saved_ultrawide_04";
    }
}
