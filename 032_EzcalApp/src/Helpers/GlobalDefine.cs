namespace EzcalApp.Helpers
{
    /// <summary>Named numbers of the picture calls: the unit gain and level, and the limit of a 16-bit value.</summary>
    internal static class GlobalDefine
    {
        internal static class Number
        {
            public const int NUMBER_ZERO = 0;
            public const int NUMBER_ONE = 1;
            public const int SHORT_MAX_VALUE = short.MaxValue;
        }
    }

    /// <summary>
    /// The picture modes the debug commands name; each value is the platform's picture mode
    /// (LibavocEnum.AvocPictureModee), which the debug command casts it to.
    /// </summary>
    internal enum PM_MODE_TYPE
    {
        PICTURE_MODE_NONE = Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee.pictureModeNone,
        DYNAMIC = Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee.AVOC_PICTURE_MODE_DYNAMIC,
        STANDARD = Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee.AVOC_PICTURE_MODE_STANDARD,
        MOVIE = Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee.AVOC_PICTURE_MODE_MOVIE,
        FILMMAKER = Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee.AVOC_PICTURE_MODE_FILMMAKER,
    }
}
