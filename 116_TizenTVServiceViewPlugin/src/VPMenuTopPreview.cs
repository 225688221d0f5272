/*
 * Reuses the image-and-title preview from VPHomeImageTitleView without change and gives it the
 * MenuTopPreview class ID and its own documentation text. Alloc creates an instance under that ID,
 * and Doxygen returns this class's text in place of the base class's.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Preview at the top of a menu ("MenuTopPreview"): the image-and-title preview under its own class ID.
    /// </summary>
    internal class VPMenuTopPreview : VPHomeImageTitleView
    {
        public static new readonly string CLASS_ID = "MenuTopPreview";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display the top preview of a menu in EdenView. MenuTopPreview is the subclass of ImageTitlePreview.\n@Required Item : focused_icon, Unfosuced_icon, title\n@Extension : isLock, dim";

        public VPMenuTopPreview(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// Because new hides the base factory, calling Alloc on this type builds a VPMenuTopPreview
        /// and not a base-class instance.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPMenuTopPreview(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
