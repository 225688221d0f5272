/*
 * Holds the sizes and image resource paths for the screen-size adjustment UI. The sizes are plain
 * integer constants. The paths are resolved once, when the type initializes, through
 * ResourceUtility. A 4K background is picked on high-dimension displays, and the icon format (.png
 * or .svg) depends on FSSystemProperty.IsTizenLite. Static readonly fields initialize in textual
 * order, so FilenameExtension must stay above the icon paths that append it.
 */
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MSView.Views.Setting.ScreenSize
{
    class MVScreenSizeSettingConstants
    {
        /************************************ Existing UI Spec ************************************/
        /* Component size
         */

        /* Numeric Size */
        internal const int BGWidth = 35;
        internal const int BGHeight = 10;

        internal const int IconWidth = 16;
        internal const int IconHeight = 10;

        internal const int TextWidth = 17;
        internal const int TextHeight = 4;

        internal const int BottomPadding = 12;
        internal const int BottomPaddingThreshold = 26;

        /* Path */
        private static readonly string FilenameExtension = FSSystemProperty.IsTizenLite ? ".png" : ".svg";

        private const string ScreenSizeAdjust = "screensize_adjust/";
        /// <summary>
        /// The background is always a .9.png, whatever the platform, so FilenameExtension does not
        /// apply to it.
        /// </summary>
        private const string BGIcon = ScreenSizeAdjust + "multiview_img_screensize_adjust_bg.9.png";
        private const string BG4kIcon = ScreenSizeAdjust + "4k/multiview_img_screensize_adjust_bg.9.png";
        /// <summary>
        /// The choice between the 4K and the standard background is made once, at type
        /// initialization, and is not re-evaluated later.
        /// </summary>
        internal static readonly string BGPath = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", ResourceUtility.IsHighDimension ? BG4kIcon : BGIcon);

        /// <summary>
        /// The _l and _r icon pairs sit in the same folder and differ only by orientation and
        /// suffix; the extension is appended when each path is resolved below.
        /// </summary>
        private const string SizeDownLandscapeIcon = ScreenSizeAdjust + "multiview_icon_screensize_adjust_landscape_l";
        internal static readonly string SizeDownLandscapePath = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", SizeDownLandscapeIcon + FilenameExtension);

        private const string SizeUpLandscapeIcon = ScreenSizeAdjust + "multiview_icon_screensize_adjust_landscape_r";
        internal static readonly string SizeUpLandscapePath = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", SizeUpLandscapeIcon + FilenameExtension);

        private const string SizeDownPortraitIcon = ScreenSizeAdjust + "multiview_icon_screensize_adjust_portrait_l";
        internal static readonly string SizeDownPortraitPath = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", SizeDownPortraitIcon + FilenameExtension);

        private const string SizeUpPortraitIcon = ScreenSizeAdjust + "multiview_icon_screensize_adjust_portrait_r";
        internal static readonly string SizeUpPortraitPath = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", SizeUpPortraitIcon + FilenameExtension);
    }
}
