/*
 * Adds an advertisement launcher tile that reuses the launcher content card unchanged and gives it
 * only its own class ID and documentation text. Alloc builds an instance tagged with CLASS_ID, and
 * Doxygen returns this class's text in place of the base class's.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Advertisement launcher tile ("AdsLauncher"): the ad's artwork on the launcher content card.
    /// </summary>
    internal class VPLauncherADView : VPLauncherContentView
    {
        /// <summary>
        /// Hides the base class's CLASS_ID with new, so Alloc here tags instances with this ID and
        /// not the content card's.
        /// </summary>
        public static new readonly string CLASS_ID = "AdsLauncher";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display an advertisement launcher in EdenView. AdsLauncher is the subclass of Content.\n" +
                "@Required Item : focused_icon. Unfosuced_icon\n";

        public VPLauncherADView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPLauncherADView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
