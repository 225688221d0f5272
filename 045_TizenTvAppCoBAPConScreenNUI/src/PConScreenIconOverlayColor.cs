using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// Icon overlay colours: focused and selected states use CC_Basic2100, the rest CC_Basic1100.
    /// </summary>
    public class PConScreenIconOverlayColor : ColorPreset
    {
        public PConScreenIconOverlayColor()
        {
            this.ColorPresetSet[StateUtility.Normal] = (object)"CC_Basic1100";
            this.ColorPresetSet[StateUtility.Selected] = (object)"CC_Basic2100";
            // A disabled icon shares the normal colour unless it is focused, when it takes the
            // focused colour.
            this.ColorPresetSet[StateUtility.Disabled] = (object)"CC_Basic1100";
            this.ColorPresetSet[StateUtility.NormalFocused] = (object)"CC_Basic2100";
            this.ColorPresetSet[StateUtility.SelectedFocused] = (object)"CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledFocused] = (object)"CC_Basic2100";
            this.ColorPresetSet[StateUtility.NormalChecked] = (object)"CC_Basic1100";
            this.ColorPresetSet[StateUtility.SelectedChecked] = (object)"CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledChecked] = (object)"CC_Basic1100";
            this.ColorPresetSet[StateUtility.NormalFocusedChecked] = (object)"CC_Basic2100";
            this.ColorPresetSet[StateUtility.SelectedFocusedChecked] = (object)"CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledFocusedChecked] = (object)"CC_Basic2100";
        }
    }
}
