/*
 * Maps the six normal, selected and disabled states to background colour tokens for lifestyle
 * planes; normal and selected are identical, and every focused state uses CC_BG1100.
 */
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class LifeStylePlaneColorPreset : ColorPreset
    {
        public LifeStylePlaneColorPreset()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_BG105";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
            ColorPresetSet[StateUtility.Selected] = "CC_BG105";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_BG1100";
            ColorPresetSet[StateUtility.Disabled] = "CC_BG120";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_BG1100";
        }
    }
}
