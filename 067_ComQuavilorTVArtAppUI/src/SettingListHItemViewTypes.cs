/*
 * Declares two enums: tile kinds with explicit values 0 to 7, and setting kinds numbered
 * implicitly from 0.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Enum for SettingListView HorizontalListView Item view types.
    /// </summary>
#pragma warning restore SA1601 // Partial elements should be documented
    internal enum SettingListHItemViewTypes
#pragma warning restore SA1601 // Partial elements should be documented
    {
        /// <summary>
        /// Values are explicit, so reordering members does not change the number each tile kind
        /// maps to.
        /// </summary>
        CircleTile = 0,

        RectangularTile = 1,

        ShadowTile = 2,

        MatTile = 3,

        UserBGTile = 4,

        ConversationTile = 5,

        CircleBottomTextTile = 6,

        TextTile = 7,
    }

    /// <summary>
    /// Enum for setting types.
    /// </summary>
    internal enum SettingTypes
    {
        /// <summary>
        /// Numbering starts at 0 here and rises by one, so PhotoFilter is 14; inserting a member
        /// shifts every later value.
        /// </summary>
        Background,

        ShadowEffect,

        Brightness,

        Saturation,

        ColorTone,

        R_Gain,

        G_Gain,

        B_Gain,

        ContentCustom,

        BrightnessReset,

        SlideshowDuration,

        SlideshowPlayback,

        Mat,

        MatColor,

        PhotoFilter
    }
}
