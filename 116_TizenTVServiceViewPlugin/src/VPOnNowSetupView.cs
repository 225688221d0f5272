/*
 * Reuses the preference setup view unchanged for the On Now row and gives it the OnNowSetupView
 * class ID and its own documentation text. Alloc creates an instance under that ID, and Doxygen
 * returns this class's text in place of the base class's.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Setup tile of the On Now row ("OnNowSetupView"): the preference setup view's background image, description and optional button.
    /// </summary>
    internal class VPOnNowSetupView : VPPreferenceSetupView
    {
        public static new readonly string CLASS_ID = "OnNowSetupView";
        public static new readonly string DOXYGEN = "This ViewPlugin is used to display preview for On Now setup. OnNowSetupView is the subclass of PreferenceSetupView.\n@Required Item : unfocused_bg_icon, subtitle\n@Extension : btn_text";

        public VPOnNowSetupView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// Because new hides VPPreferenceSetupView's factory, calling Alloc on this type builds a
        /// VPOnNowSetupView tagged with CLASS_ID.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPOnNowSetupView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
