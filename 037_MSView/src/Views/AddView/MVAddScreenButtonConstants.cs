/*
 * Holds the sizes, paddings, durations and counts that MVAddScreenButtonView and the add/delete
 * list use to lay out and animate the add-view button panel.
 */
using MSView.Common;
using MSView.Models.MVLayout;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
namespace MSView.Views.AddView
{
    class MVAddScreenButtonConstants
    {
        internal const string VCONF_KEY_ADD_VIEW_GUIDE_COUNT = "db/multiscreen/add_view_guide_count";

        internal const int ButtonSize = 12;
        internal const int IconSize = 7;
        internal const int AddViewLayoutHeight = 37;
        internal const int AddViewTextHeight = 6;

        /// <summary>
        /// These are static fields, not const, because they are read from ResolutionConfig when the
        /// type is first used, so the layout and text span the maximum unit width.
        /// </summary>
        internal static int AddViewLayoutWidth = ResolutionConfig.MaximumUnitWidth;
        internal static int AddViewTextWidth = ResolutionConfig.MaximumUnitWidth;

        internal const int AddViewLayoutDefaultPaddingBottom = 2;
        internal const int AddViewLayoutFocusedPaddingBottom = 5;

        /// <summary>
        /// Used as the top padding for the Hide placement. It equals the full maximum unit height
        /// in landscape and width in portrait, which pushes the panel down by a whole screen
        /// extent.
        /// </summary>
        internal static int HidePaddingLandscape = ResolutionConfig.MaximumUnitHeight;
        internal static int HidePaddingPortrait = ResolutionConfig.MaximumUnitWidth;

        /// <summary>
        /// Top paddings for the ShowAll and ShowHalf placements. In each orientation the half value
        /// is 8 units larger (98 vs 106, 203 vs 211), so the unfocused panel sits 8 units lower
        /// than the focused one.
        /// </summary>
        internal const int ShowAllPaddingLandscape = 98;
        internal const int ShowHalfPaddingLandscape = 106;
        internal const int ShowAllPaddingPortrait = 203;
        internal const int ShowHalfPaddingPortrait = 211;
        /// <summary>
        /// Duration given to both FluxAnimation objects built in
        /// MVAddScreenButtonView.CreateAnimation.
        /// </summary>
        internal const int AnimationDuration = 500;
        internal const uint AddViewStatusDuration = 5000;
        internal const uint AddViewButtonHideDuration = 60000;
        internal const int UnfocusedTooltipVconfMaxCount = 5;
        internal const int UnfocusedTooltipMaxCount = 5;
        internal const int AddDeleteScreenListViewWidth = 79;
        internal const int AddDeleteScreenListViewHeight = 15;
        internal const int AddDeleteScreenListViewGap = 3;
        internal const int AddDeleteScreenListViewPadding = 4;

        internal const int AddDeleteScreenViewWidth = 9;
        internal const int AddDeleteScreenViewHeight = 9;
        internal const int AddDeleteScreenViewIconWidth = 3;
        internal const int AddDeleteScreenViewIconHeight = 3;

        internal const int AddDeleteViewMenuTitleWidth = 131;
        internal const int AddDeleteViewMenuTitleHeight = 10;

        internal const int DeleteViewListDefaultWidth = 23;
        internal const int AddViewListDefaultWidth = 53;
        internal const int AddDeleteScreenListViewMaxWidth = 127;
        internal const int DeleteScreenListViewMaxWidth = 47;
    }
}
