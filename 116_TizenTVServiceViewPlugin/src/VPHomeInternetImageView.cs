/*
 * Registers an "InternetPreview" tile on top of VPHomeImageTextView, with its own class id and
 * description text. All rendering and focus handling are inherited.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;



namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeInternetImageView : VPHomeImageTextView
    {
        public static readonly string CLASS_ID = "InternetPreview";
        public static readonly string DOXYGEN =
                "This ViewPlugin is used to display internet preivew in EdenView. InternetPreview is the Subclass of VPAdvancedImageView\n" +
                "@Required Item : focused_icon. Unfosuced_icon\n" +
                "@Extension : isLock, dim";

        public VPHomeInternetImageView(ViewPluginBase parent, string classId, string instanceId) :
            base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// This factory passes CLASS_ID, so the inherited view reports "InternetPreview" as its
        /// class id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeInternetImageView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
