/*
 * Declares the enums used for home data updates, home entrance, first-screen visibility, the off
 * timer, disclaimer consent, focus priority, full-screen requests and picture style. All of them
 * except PictureStyleType take implicit numbering from 0.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// This enumerate defines whole data update type
    /// <para>All - 0</para>
    /// <para>FavouriteUpdate - 1</para>
    /// <para>RoutineUpdate - 2</para>
    /// <para>ServerSync - 3</para>
    /// <para>FrameRecentRowUpdate - 4</para>
    /// <para>Exception - 5</para>
    /// </summary>
    internal enum HomeDataUpdateType
    {
        All,
        FavouriteUpdate,
        RoutineUpdate,
        ServerSync,
        FrameRecentRowUpdate,
        Exception
    }

    /// <summary>
    /// With no modifier, this top-level enum is internal by default, the same access as the enums
    /// marked internal.
    /// </summary>
    enum HomeEntranceTypes
    {
        None = 0,
        SmartHubKey,
        ReturnKeyArtApp,
        PowerKey,
        ReturnKeyArtAppColdBoot
    }

    internal enum FirstScreenState
    {
        Hide,
        Show
    }

    internal enum OffTimerValueFrame
    {
        /// <summary>
        /// With implicit numbering Off is 0 and Hour1 to Hour4 are 1 to 4, so each value's integer
        /// equals its hour count.
        /// </summary>
        Off,
        Hour1,
        Hour2,
        Hour3,
        Hour4
    }

    internal enum DisclaimerAgree
    {
        NO,
        YES
    }

    enum FocusPriorityType
    {
        None,
        Normal,
        ColdBoot
    }

    internal enum ArtRequestFullScreenType
    {
        None,
        ContentPreview,
        FilePreview,
        Full,
        SlideShow,
        ScreenSetting,
        Routine
    }

    internal enum PictureStyleType
    {
        /// <summary>
        /// At -1, Invalid lies outside the 0 and 1 of the real styles. default(PictureStyleType) is
        /// still Art, not Invalid.
        /// </summary>
        Invalid = -1,
        Art = 0,
        Photo = 1
    }
}
