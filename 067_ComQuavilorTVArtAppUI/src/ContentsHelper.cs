namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Option mode types in grid sub view.
    /// When grid sub view option will be shown, this type is required to decide option menu system.
    /// </summary>
    public enum GridOptionMode
    {
        /// <summary>
        /// Option mode will be default.
        /// </summary>
        Default,

        /// <summary>
        /// Option mode will be removeSelectAll.
        /// </summary>
        RemoveSelectAll,

        /// <summary>
        /// Option mode will be removeDeselectAll.
        /// </summary>
        RemoveDeselectAll
    }

    /// <summary>
    /// Grid mode types.
    /// This mode determines to show check circle in grid view.
    /// </summary>
    public enum GridMode
    {
        /// <summary>
        /// Grid mode will be Normal.
        /// </summary>
        Normal,

        /// <summary>
        /// Grid mode will be Edit.
        /// </summary>
        Edit
    }

    /// <summary>
    /// Entrance types.
    /// </summary>
    public enum EntranceType
    {
        /// <summary>
        /// Invalid will be invalid.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// FullArt.
        /// </summary>
        FullArt = 1,

        /// <summary>
        /// Membership.
        /// </summary>
        Membership = 2,

        /// <summary>
        /// FreeTrial membership.
        /// </summary>
        FreeTrialMembership = 3,

        /// <summary>
        /// News.
        /// </summary>
        News = 4,

        /// <summary>
        /// Grid.
        /// </summary>
        Grid = 5,

        /// <summary>
        /// Bookmark.
        /// </summary>
        Bookmark = 6,

        /// <summary>
        /// How to photo.
        /// </summary>
        HowToPhoto = 7,

        /// <summary>
        /// How to background.
        /// </summary>
        HowToBackground = 8,

        /// <summary>
        /// How to routine.
        /// </summary>
        HowToRoutine = 9,

        /// <summary>
        /// How to shadow.
        /// </summary>
        HowToShadow = 10,

        /// <summary>
        /// BlurLevel marker left.
        /// </summary>
        BLMarkerLeft = 11,

        /// <summary>
        /// BlurLevel marker right.
        /// </summary>
        BLMarkerRight = 12,

        /// <summary>
        /// BlurLevel marker Up.
        /// </summary>
        BLMarkerUp = 13,

        /// <summary>
        /// AutoWallpaper.
        /// </summary>
        AutoWallpaper = 14,

        /// <summary>
        /// FirstTimeExperience.
        /// </summary>
        FTE = 15,

        /// <summary>
        /// Routine.
        /// </summary>
        Routine = 16,

        /// <summary>
        /// From here on, entries carry numbers without summaries. The numbers run from 0 (Invalid)
        /// to 27 (VideoPlayer) with no gaps, so a new entry should take 28.
        /// </summary>
        ContentDetail = 17,

        /// <summary>
        /// Kept apart from ContentDetail, which is 17; this one is 18.
        /// </summary>
        AmbientContentDetail = 18,

        PartnerDetail = 19,

        ExhibitionDetail = 20,

        ManageMembership = 21,

        PaymentInfo = 22,

        Recent = 23,

        /// <summary>
        /// Uneditable is an entrance value like the others, number 24.
        /// </summary>
        Uneditable = 24,

        Migration = 25,

        SlideShow = 26,

        VideoPlayer = 27,
    }

    /// <summary>
    /// EnterHowToType, for enables start How To Based on current context.
    /// </summary>
    public enum EnterHowToType
    {
        /// <summary>
        /// EnterHowToType will be StyleSetting.
        /// </summary>
        StyleSetting,

        /// <summary>
        /// EnterHowToType will be HomeBrowser.
        /// </summary>
        HomeBrowser
    }
}
