/*
 * Gives the account top banner its own class ID and description text. Layout, focus image swap,
 * texts and teardown all come unchanged from VPTopBannerImageView, so it draws exactly like the
 * image banner.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Top banner tile "TopBannerAccountView": the image top banner's view under its own class ID.
    /// </summary>
    internal class VPTopBannerAccountView : VPTopBannerImageView
    {
        /// <summary>
        /// Hides the base CLASS_ID; Alloc below passes this value to the constructor, so an
        /// instance made here carries the account ID rather than the image one.
        /// </summary>
        public static new readonly string CLASS_ID = "TopBannerAccountView";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display the account top banner in EdenView (the account's image, name and message). TopBannerAccountView is the subclass of TopBannerImageView.\n" +
                "@Required Item : focused_icon, unfocused_icon, title, subtitle";

        public VPTopBannerAccountView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPTopBannerAccountView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
