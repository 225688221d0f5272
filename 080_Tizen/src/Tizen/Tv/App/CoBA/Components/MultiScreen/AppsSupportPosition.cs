using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    /// <summary>
    /// Support position for Third-party application display sharing like miraclecast, AllShare Cast, and so on..
    /// </summary>
    public enum AppsSupportPosition
    {
        /// <summary>
        /// Not supported Multiview function for an app
        /// </summary>
        NONE,

        /// <summary>
        /// support all position to choose for multiview
        /// </summary>
        ALL,

        /// <summary>
        /// Only support LEFT position for multiview
        /// </summary>
        LEFT,

        /// <summary>
        /// Only support RIGHT position for multiview
        /// </summary>
        RIGHT
    }
}
