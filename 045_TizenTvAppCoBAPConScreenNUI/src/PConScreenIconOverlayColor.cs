/*
 * Defines an icon overlay color preset that maps each of the twelve component states to a color
 * chip name. Any focused state, and the selected and selected-checked states, use CC_Basic2100.
 * Normal, disabled and their checked forms use CC_Basic1100. PresetController registers it under
 * "CP_Workspace_OverlayColor".
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    public class PConScreenIconOverlayColor : ColorPreset
    {
        public PConScreenIconOverlayColor()
        {
            this.ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            this.ColorPresetSet[StateUtility.Selected] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.Disabled] = "CC_Basic1100";
            this.ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic1100";
            this.ColorPresetSet[StateUtility.SelectedChecked] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic1100";
            this.ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic2100";
        }
    }
}
