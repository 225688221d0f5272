/*
 * Holds fixed layout sizes for the on-screen display and a few memory limits, all as static fields
 * of one static class. Nearly all are static readonly values set once at type initialization; the
 * two Multi_SCREEN fields are plain mutable statics. Several fields are computed from others in
 * the same class. That works only because static field initializers run in textual order, so any
 * source field must stay declared above the field that uses it.
 */
namespace Tizen.TV.Service.MyContents
{
    public static class MCOSDDefines
    {
        /// <summary>
        /// resolution
        /// </summary>
        public static int Multi_SCREEN_W;
        /// <summary>
        /// Unlike every other field here, Multi_SCREEN_W and Multi_SCREEN_H are writable and have
        /// no initializer, so both read 0 until something assigns them.
        /// </summary>
        public static int Multi_SCREEN_H;

        /// <summary>
        /// sacel ratio
        /// </summary>
        public readonly static int SCALE_RATIO = 8;

        /// <summary>
        /// Header area  size
        /// </summary>
        public readonly static int HEADER_HEIGHT = 25;
        public readonly static int HEADER_COMPONENT_AREA_H = 11;
        public readonly static int HEADER_PROGRESSBAR_AREA_W = 45;


        /// <summary>
        ///Foot area  size
        /// </summary>
        public readonly static int FOOT_HEIGHT = 13;
        public readonly static int FOOT_MAX_WIDTH = 240;
        public readonly static int FOOT_INFOR_AREA_WIDTH = 99;
        public readonly static int FOOT_BUTTON_BG_WIDTH = 115;
        public readonly static int FOOT_VARIABLE_MIN_WIDTH = 39;
        /// <summary>
        /// Exactly twice FOOT_VARIABLE_MIN_WIDTH: 39 × 2 = 78.
        /// </summary>
        public readonly static int FOOT_VARIABLE_MAX_WIDTH = 78;
        public readonly static int FOOT_TITLE_TEXT_HEIGHT = 6;
        public readonly static int FOOT_INFO_TEXT_HEIGHT = 5;
        public readonly static int FOOT_BUTTON_HEIGHT = 9;
        public readonly static int FOOT_BUTTON_WIDTH = 37;

        /// <summary>
        /// Browser size
        /// </summary>
        public readonly static int BROWSER_THUMB_SIZE = 218;
        public readonly static int BROWSER_ITEM_WIDTH = 29;
        public readonly static int BROWSER_ITEM_HEIGHT = 36;
        public readonly static int BROWSER_THUMBNAIL_WIDTH = 9;
        public readonly static int BROWSER_THUMBNAIL_HEIGHT = 6;
        /// <summary>
        /// Negative, as is BROWSER_FOLDERIMGL_POS_Y below; every other browser value is positive.
        /// </summary>
        public readonly static int BROWSER_THUMBNAIL_POS_Y = -3;
        public readonly static int BROWSER_MAINIMG_SIZE = 10;
        public readonly static int BROWSER_FOLDERIMG_SIZE = 11;//SUU1A183
        public readonly static int BROWSER_FOLDERIMGL_POS_Y = -4;//SUU1A183
        public readonly static int BROWSER_OPT_ITEM_HEIGHT = 10;//SUU1C644

        /// <summary>
        /// Padding
        /// </summary>
        public readonly static int COMPONENT_PADDING = 10;
        public readonly static int DIM_PADDING_X = 12;
        public readonly static int DIM_PADDING_Y = 4;

        /// <summary>
        /// Grid Record
        /// </summary>
        public readonly static int GRID_RECORD_LAYOUT_HEIGHT = 8;
        public readonly static int GRID_RECORD_MAINTEXT_HEIGHT = 5;
        public readonly static int GRID_RECORD_MAINIMAGE_WIDTH = 3;
        public readonly static int GRID_RECORD_MAINIMAGE_HEIGHT = 3;

        /// <summary>
        /// Popup type 
        /// </summary>
        public readonly static int POPUP_BASIC_RIGHT_W = 121;
        public readonly static int POPUP_BASIC_RIGHT_H = 94;

        public readonly static int POPUP_LARGE_RIGHT_W = 161;
        public readonly static int POPUP_LARGE_RIGHT_H = 97;

        /// <summary>
        /// Repeats POPUP_BASIC_RIGHT_W at 121, so the basic right and bottom popups share a width
        /// and differ only in height, 94 versus 101.
        /// </summary>
        public readonly static int POPUP_BASIC_BOTTOM_W = 121;
        public readonly static int POPUP_BASIC_BOTTOM_H = 101;
        public readonly static int POPUP_BASIC_BOTTOM_COMMON_H = 55;

        public readonly static int POPUP_RIGHT_CUSTOM_H = 49;
        public readonly static int POPUP_RIGHT_CUSTOM_PADDING = 3;
        public readonly static int POPUP_RIGHT_LIST_WIDTH = 69;
        /// <summary>
        /// Same value as POPUP_RIGHT_CUSTOM_H, 49.
        /// </summary>
        public readonly static int POPUP_RIGHT_LIST_HEIGHT = 49;
        public readonly static int POPUP_RIGHT_ITEM_HEIGHT = 10;

        public readonly static int POPUP_SEND_PRO_BAR_HEIGHT = 11;
        public readonly static int POPUP_SEND_PRO_BG_SIZE_X = 119;
        public readonly static int POPUP_SEND_PRO_BG_SIZE_Y = 66;
        /// <summary>
        /// Ten less than POPUP_SEND_PRO_BG_SIZE_Y: 66 − 10 = 56.
        /// </summary>
        public readonly static int POPUP_SEND_PRO_BG_SIZE_2Y = 56;

        public readonly static int POPUP_DEL_PRO_HEIGHT = 11;

        public readonly static int POPUP_INFOR_W = 119;
        public readonly static int POPUP_INFOR_H = 72;//SUU1C718
        public readonly static int POPUP_TITLE_BTN_DEFAULT_HEIGHT = 28;
        public readonly static int POPUP_ITEM_HEIGHT = 7;
        public readonly static int POPUP_TITLE_WIDTH = 35;
        public readonly static int POPUP_COLON_WIDTH = 6;
        /// <summary>
        /// POPUP_TITLE_WIDTH, POPUP_COLON_WIDTH and this width add up to 35 + 6 + 68 = 109, which
        /// is ten less than POPUP_INFOR_W at 119.
        /// </summary>
        public readonly static int POPUP_CONTENT_WIDTH = 68;
        public readonly static int POPUP_SYNOPSIS_HEIGHT = 33;//SUU1C718

        public readonly static int POPUP_INSTALL_APK_BG_HEIGHT = 56;
        public readonly static int POPUP_INSTALL_APK_CUSTOM_HEIGHT = 30;

        /// <summary>
        /// music list
        /// </summary>
        /// SUU1B21A
        public readonly static int MUSICLIST_BG_WIDTH = 99;
        /// <summary>
        /// MUSICLIST_BG_WIDTH above has the same value as FOOT_INFOR_AREA_WIDTH, 99.
        /// </summary>
        public readonly static int MUSICLIST_BG_HEIGHT = 135;
        public readonly static int MUSICLIST_BG_PADDING = 5;
        /// <summary>
        /// Item loading bar
        /// </summary>
        public readonly static int ITEMLOADING_WIDTH = 3;
        public readonly static int ITEMLOADING_HEIGHT = 3;

        /// <summary>
        /// Item
        /// </summary>
        public readonly static int ITEM_HEIGHT = 10;

        /// <summary>
        /// image layout
        /// </summary>
        public readonly static int IMAGELAYOUT_TOP = 20;
        public readonly static int TOOLTIP_WIDTH = 10;
        public readonly static int TOOLTIP_HEIGHT = 10;

        /// <summary>
        /// Thumb
        /// </summary>       
        public readonly static int THUMB_WIDTH = 52;
        /// <summary>
        /// THUMB_HEIGHT feeds IMAGELAYOUT_HEIGHT below: 52 + IMAGELAYOUT_TOP 20 = 72. Both sources
        /// are declared above that field, so the sum sees their values; moving either one below it
        /// would make that term read 0.
        /// </summary>
        public readonly static int THUMB_HEIGHT = 52;
        public readonly static int PLAYBG_HEIGHT = 28;
        public readonly static int THUMB_BG_HEIGHT = 107;

        /// <summary>
        /// image layout
        /// </summary>
        public readonly static int IMAGELAYOUT_HEIGHT = THUMB_HEIGHT + IMAGELAYOUT_TOP;
        /// <summary>
        /// preview button
        /// </summary>
        public readonly static int BTN_WIDTH = 9;
        public readonly static int BTN_HEIGHT = 9;

        /// <summary>
        /// Player area
        /// </summary>
        public readonly static int PRGAREA_HEIGHT = 11;
        public readonly static int BTNAREA_HEIGHT = 17;
        public readonly static int LEFTBTNAREA_WIDTH = 29;

        public readonly static int SLIDERTEXT_WIDTH = 17;
        public readonly static int SLIDER_LONGTEXT_WIDTH = 18;
        public readonly static int SLIDERICON_WIDTH = 4;

        //textlayout
        public readonly static int TEXTLAYOUT_ITEMGAP = 1;
        public readonly static int TEXTLAYOUT_TOP = 4;
        public readonly static int TITLE_WEIGHT = 9;
        public readonly static int ARTIST_WEIGHT = 6;
        public readonly static int BOTTOM_PADDING_WEIGHT = 15;

        public readonly static int TITLE_MULTILINE_WEIGHT = 18; /// SUU1B7EE
        public readonly static int BOTTOMPADDING_MULTILINE_WEIGHT = 6;
        public readonly static int TITLE_MAX_HEIGHT = 18;
        /// <summary>
        /// 4 + 9 + 6 + 15 + 1 = 35. The multiline weights are not part of this sum, but 18 + 6 = 24
        /// equals 9 + 15, so using TITLE_MULTILINE_WEIGHT and BOTTOMPADDING_MULTILINE_WEIGHT in
        /// place of TITLE_WEIGHT and BOTTOM_PADDING_WEIGHT would give the same 35.
        /// </summary>
        public readonly static int TEXTLAYOUT_HEIGHT = TEXTLAYOUT_TOP + TITLE_WEIGHT + ARTIST_WEIGHT + BOTTOM_PADDING_WEIGHT + TEXTLAYOUT_ITEMGAP;

        /// <summary>
        /// DMR player size
        /// </summary>
        public readonly static int DMR_THUMB_BG_WIDTH = 1920 / SCALE_RATIO;
        /// <summary>
        /// DMR_THUMB_BG_WIDTH just above is 1920 / SCALE_RATIO = 1920 / 8 = 240 by integer
        /// division, matching FOOT_MAX_WIDTH. SCALE_RATIO is declared earlier, so it already holds
        /// 8 when that division runs.
        /// </summary>
        public readonly static int DMR_BTN_WIDTH = 9;
        public readonly static int DMR_BTN_HEIGHT = 9;

        /// <summary>
        /// ART size
        /// </summary>
        public readonly static int ART_8_FLASH_SIZE = 8;            // Size from MediaFs Daemon
        /// <summary>
        /// The memory limits are ulong, unlike the int flash sizes declared beside them.
        /// </summary>
        public readonly static ulong ART_MAX_8_STORY_MEM = 0x1F4;     // 500 MB == Reserved RAM size for ART part 

        public readonly static int ART_16_FLASH_SIZE = 16;          // Size from MediaFs Daemon
        public readonly static ulong ART_MAX_16_STORY_MEM = 0x1800;   // 6144 MB == Reserved RAM size for ART part 
        public readonly static ulong ART_MAX_SYSTEM_AVAIL_MEM = 0xC8; //200 MB == Min available memory Size for system
        
        /// <summary>
        /// ARK size
        /// </summary>
        public readonly static int ARK_BG_WIDTH = 66;
        public readonly static int ARK_BG_HEIGHT = 29;

        /// <summary>
        /// ARK_IMAGE_BG_HEIGHT is two more than ARK_IMAGE_HEIGHT, 20 versus 18. ARK_TEXT_WIDTH
        /// below is six less than ARK_BG_WIDTH, 60 versus 66.
        /// </summary>
        public readonly static int ARK_IMAGE_BG_HEIGHT = 20;
        public readonly static int ARK_IMAGE_HEIGHT = 18;
        public readonly static int ARK_IMAGE_BG_PADING_TOP = 1;
        public readonly static int ARK_IMAGE_BG_PADING_LEFT = 23;

        public readonly static int ARK_TEXT_WIDTH = 60;
        public readonly static int ARK_TEXT_HEIGHT = 5;
        public readonly static int ARK_TEXT_PADING_BOTTOM = 3;
    }
}
