/*
 * Supplies the asset paths, size values and guide texts for the control mode guide. The paths and
 * texts are built once when the class is first used, and stay the same afterwards unless the
 * public static fields are reassigned.
 */
namespace MSView.Views.MVLayout.Views.MVControlModeView
{
    internal class MVControlModeViewConstants
    {
        private const string ControlMode = "control_mode/";
        private const string GuideKeyReturnIcon = "multiview_icon_key_return";
        private const string GuideBGIcon = "control_mode/multiview_img_controlstate_01.9.png";
        private const string GuideArrowBottomIcon = "control_mode/multiview_img_controlstate_02_bottom";
        private const string GuideArrowTopIcon = "control_mode/multiview_img_controlstate_02_top";
        private const string GuideArrowLeftIcon = "control_mode/multiview_img_controlstate_02_left";
        private const string GuideArrowRightIcon = "control_mode/multiview_img_controlstate_02_right";
        /// <summary>
        /// Chosen once at type initialization. Static initializers run in textual order, so this
        /// must stay above the path fields. If it were moved below them, they would concatenate a
        /// null and end up as bare names with no extension.
        /// </summary>
        private static readonly string FilenameExtension = Tizen.TV.Service.CoBA.Common.FSSystemProperty.IsTizenLite ? ".png" : ".svg";

        /// <summary>
        /// Keeps its fixed ".9.png" name and ignores FilenameExtension.
        /// </summary>
        public const string GuideBGPath = GuideBGIcon;
        /// <summary>
        /// Unlike the arrow icons, this one has no "control_mode/" folder prefix. On Tizen Lite it
        /// resolves to "multiview_icon_key_return.png".
        /// </summary>
        public static string GuideKeyReturnPath = GuideKeyReturnIcon + FilenameExtension;
        public static string GuideArrowBottomPath = GuideArrowBottomIcon + FilenameExtension;
        public static string GuideArrowTopPath = GuideArrowTopIcon + FilenameExtension;
        public static string GuideArrowLeftPath = GuideArrowLeftIcon + FilenameExtension;
        public static string GuideArrowRightPath = GuideArrowRightIcon + FilenameExtension;

        public const int LayoutWidth = 0;
        public const int LayoutHeight = 0;
        public const int LayoutItemGap = 0;
        public const int LayoutPadding = 2;

        public const int ReturnImageWidth = 5;
        public const int ReturnImageHeight = 5;
        public const int ReturnImageVerticalWidth = 15;

        public const int SingleLineTextWidth = 0;
        public const int SingleLineTextHeight = 5;
        public const int MultiLineTextWidth = 13;
        public const int MultiLineTextHeight = 0;

        public const int ArrowImageWidth = 2;
        public const int ArrowImageHeight = 2;
        public const int ArrowImageVerticalHeight = 5;

        public const int GuideBoxHorizontalWidth = 39;
        public const int GuideBoxHorizontalHeight = 7;
        public const int GuideBoxVerticalWidth = 17;
        public const int GuideBoxVerticalHeight = 14;

        public const int MinMargin = 10;
        /// <summary>
        /// Built by string.Format: the press-and-hold text fills the first placeholder of the colon
        /// pattern, and the view-select text fills the second.
        /// </summary>
        public static string GuideTextByRemote = string.Format(TextResource.TextResource.Resources.TV_SID_NOTIFI_MIX_COLON,
            TextResource.TextResource.Resources.TV_SID_PRESS_AND_HOLD, TextResource.TextResource.Resources.TV_SID_MVIEW_CCNOV_GO_TO_VIEW_SELELCT_MODE);
        /// <summary>
        /// Joined by plain concatenation, with no separator added between the two resource strings.
        /// </summary>
        public static string GuideTextByMouse = (TextResource.TextResource.Resources.TV_SID_MVIEW_CCJUN_OUT_OF_SCREEN_SELECTION +
            TextResource.TextResource.Resources.TV_SID_MVIEW_CCNOV_GO_TO_VIEW_SELELCT_MODE);
        public enum GuidePositionType
        {
            None = 0,
            TopCenter,
            BottomCenter,
            BottomLeft,
            BottomRight,
            TopLeftVertical,
            TopRightVertical
        }
    }
}
