using Com.Quavilor.TV.AmbientFTE.UIView;
namespace Com.Quavilor.TV.AmbientFTE.Control
{
    /// <summary>
    /// FTE Event와 관련된 요소
    /// </summary>
    public enum FTEEventTypes
    {
        /// <summary>
        /// Event kinds raised within the introduction flow. Handlers branch on these values, so
        /// adding a member means updating every switch over them.
        /// </summary>
        ButtonPressed,
        SlideshowTimeout,
        LeftPressed,
        RightPressed,
    }
}
