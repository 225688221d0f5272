using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Setup tile in the top banner ("TopBannerSetupView", made by the hotel's top banner component): the setup preview's background image, title, subtitle and optional button.
    /// </summary>
    internal class VPTopBannerSetupView : VPSetupPreview
    {
        public static new readonly string CLASS_ID = "TopBannerSetupView";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display the setup top banner in EdenView. TopBannerSetupView is the subclass of SetupPreview.\n@Required Item : unfocused_bg_icon\n@Optional Item : title, subtitle\n@Extension : btn_text";

        public VPTopBannerSetupView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPTopBannerSetupView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
