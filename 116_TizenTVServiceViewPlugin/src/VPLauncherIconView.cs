using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.ViewPlugin.Common;

/**
 * @file VPLauncherIconView.cs
 * @brief This file declares VPLauncherIconView class.
 * @version 1.0
 */
namespace Tizen.TV.Service.ViewPlugin
{
    /**
     * @brief This class defines the layout for VPplugin Home.
     */
    internal class VPLauncherIconView : VPLauncherIconTitleView
    {
        /// <summary>
        /// This reuses the icon-title layout unchanged and differs only in its class id and
        /// description.
        /// </summary>
        public static readonly string CLASS_ID = "SourceLauncherIcon";

        public static readonly string DOXYGEN =
                       "This ViewPlugin is used to display preview for source Launcher Icon.\n" +
                       "@Required Item : focused_icon, Unfosuced_icon, title";

        /// <summary>
        /// All layout, data binding and focus handling come from VPLauncherIconTitleView. The
        /// subtitle is hidden whenever the entity JSON has no subtitle.
        /// </summary>
        public VPLauncherIconView(ViewPluginBase parent, string classId, string instanceId)
               : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /*
         * @brief Static function for VPLauncherIconView object creation.
         * @param[in] parent parent ViewPlugin object
         * @param[in] instanceId id of object
         * @return ViewPlugin base type object
         */
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPLauncherIconView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
