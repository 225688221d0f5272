namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    /// <summary>
    /// This type defines data for membership downloading popup
    /// </summary>
    internal enum MessageType
    {
        /// <summary>
        /// The member order follows the trial stages: before, during, then after.
        /// </summary>
        BeforeTrial,
        DuringTrial1,
        DuringTrial2,
        DuringTrial3,
        AfterTrial1,
        AfterTrial2
    }

    internal enum ShowType
    {
        Fullscreen,
        Popup
    }
}
