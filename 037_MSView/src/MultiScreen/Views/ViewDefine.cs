/*
 * Keeps the fixed sizes, paddings and thresholds for the multi-screen views as static read-only
 * properties, so views can read them from one shared table. The zone-view and main-layout sizes
 * come from MSView.Common.ResolutionConfig when the class is first used. Every other value is a
 * literal set here.
 */
namespace MultiScreen.Views
{
    class ViewDefine
    {
        /// <summary>
        /// Zone view and main layout both take the maximum unit width and height from
        /// ResolutionConfig, so the two pairs always hold the same numbers.
        /// </summary>
        public static int DEFAULT_ZONE_VIEW_W { get; } = MSView.Common.ResolutionConfig.MaximumUnitWidth;
        public static int DEFAULT_ZONE_VIEW_H { get; } = MSView.Common.ResolutionConfig.MaximumUnitHeight;
        public static int MAIN_LAYOUT_W { get; } = MSView.Common.ResolutionConfig.MaximumUnitWidth;
        public static int MAIN_LAYOUT_H { get; } = MSView.Common.ResolutionConfig.MaximumUnitHeight;
        public static int DESCRIPTION_TEXTBOX_ALONE_H { get; } = 48;
        /// <summary>
        /// The main add-screen description box is 60 by 12 and may shrink to 45 by 12, so only its
        /// width can shrink. The sub box is 36 wide.
        /// </summary>
        public static int DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_W { get; } = 60;
        public static int DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_H { get; } = 12;
        public static int DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_MIN_W { get; } = 45;
        public static int DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_MIN_H { get; } = 12;
        public static int DESCRIPTION_ADDSCREEN_SUB_TEXTBOX_W { get; } = 36;
        public static int DESCRIPTION_ADDSCREEN_SUB_TEXTBOX_H { get; } = 12;
        /// <summary>
        /// Contextual menus and tooltips have separate alignment thresholds, 21 and 33, so changing
        /// one leaves the other alone.
        /// </summary>
        public static int CONTEXTUAL_MENU_ALIGN_CHANGE_THRESHOLD { get; } = 21;
        public static int TOOLTIP_ALIGN_CHANGE_THRESHOLD { get; } = 33;
        public static int CATEGORY_MENU_W { get; } = 7;
        public static int CATEGORY_MENU_H { get; } = 7;
        public static int CONTENT_MENU_W { get; } = 7;
        public static int CONTENT_MENU_H { get; } = 7;
        /// <summary>
        /// The content list is 42 wide, six times the 7-wide content menu, with a left padding of
        /// 10.
        /// </summary>
        public static int CONTENT_LIST_VIEW_W { get; } = 42;
        public static int CONTENT_LIST_VIEW_H { get; } = 7;
        public static int CONTENT_LIST_PADDING_LEFT { get; } = 10;
        public static int CATEGORY_LIST_VIEW_W { get; } = 101;
        public static int CATEGORY_LIST_VIEW_H { get; } = 8;
        public static int CATEGORY_LIST_PADDING_LEFT { get; } = 3;
        public static int CATEGORY_LIST_GAB { get; } = 1;
        public static int CATEGORY_DIVIDER_VIEW_W { get; } = 1;
        public static int CATEGORY_DIVIDER_VIEW_H { get; } = 6;
        /// <summary>
        /// The notice screen is 50 wide. Its 7-wide icon plus its 38-wide text make 45, which
        /// leaves 5.
        /// </summary>
        public static int NOTICE_SCREEN_WIDTH { get; } = 50;
        public static int NOTICE_SCREEN_HEIGHT { get; } = 19;
        public static int NOTICE_SCREEN_ICONE_W { get; } = 7;
        public static int NOTICE_SCREEN_ICONE_H { get; } = 7;
        public static int NOTICE_SCREEN_TEXT_W { get; } = 38;
        public static int NOTICE_SCREEN_TEXT_H { get; } = 15;
        public static int DEFAULT_PIP_POSITON_GUIDE_ARROW_W { get; } = 7;
        public static int DEFAULT_PIP_POSITON_GUIDE_ARROW_H { get; } = 7;
        /// <summary>
        /// Horizontal and vertical PIP position boxes are 40 by 22 and 19 by 34. The 119-wide guide
        /// strip matches POPUP_W.
        /// </summary>
        public static int DEFAULT_PIP_POSITON_W { get; } = 40;
        public static int DEFAULT_PIP_POSITON_H { get; } = 22;
        public static int DEFAULT_PIP_POSITON_VERTICAL_W { get; } = 19;
        public static int DEFAULT_PIP_POSITON_VERTICAL_H { get; } = 34;
        public static int DEFAULT_PIP_POSITON_GUIDE_W { get; } = 119;
        public static int DEFAULT_PIP_POSITON_GUIDE_H { get; } = 7;
        public static int DEFAULT_PIP_POSITON_PADDING { get; } = 7;
        public static int DESCRIPTION_BASELAYOUT_PADDING { get; } = 3;
        public static int DESCRIPTION_BASELAYOUT_ADDSCREEN_PADDING_LEFT { get; } = 2;
        /// <summary>
        /// The popup is 119 by 50, placed at 1, 20.
        /// </summary>
        public static int POPUP_W { get; } = 119;
        public static int POPUP_H { get; } = 50;
        public static int POPUP_X { get; } = 1;
        public static int POPUP_Y { get; } = 20;
    }
}
