/*
 * Maps the six normal, selected and disabled states, focused or not, to named colour tokens for
 * lifestyle indexes; normal and selected both use CC_Basic2100 when focused.
 */
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class LifeStyleIndexColorPreset : ColorPreset
    {
        public LifeStyleIndexColorPreset()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Basic130";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.Selected] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";
        }
    }
}
