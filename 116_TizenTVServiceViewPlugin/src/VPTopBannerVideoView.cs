/*
 * Gives the video top banner its own class ID and description text; it shows the image banner's
 * still picture, with the same focus swap, texts and sizes as VPTopBannerImageView.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Top banner tile "TopBannerVideoView": the image top banner's view under its own class ID.
    /// </summary>
    internal class VPTopBannerVideoView : VPTopBannerImageView
    {
        /// <summary>
        /// Hides the base CLASS_ID; Alloc passes this value, so instances made here report the
        /// video ID.
        /// </summary>
        public static new readonly string CLASS_ID = "TopBannerVideoView";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display a video top banner in EdenView; it shows the banner's image (its still). TopBannerVideoView is the subclass of TopBannerImageView.\n" +
                "@Required Item : focused_icon, unfocused_icon";

        public VPTopBannerVideoView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPTopBannerVideoView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
