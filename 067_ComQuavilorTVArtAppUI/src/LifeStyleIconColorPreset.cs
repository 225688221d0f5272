/*
 * Maps each of six states, normal, selected and disabled, focused or not, to a named colour token
 * for lifestyle icons; normal and selected share CC_Basic2100 when focused, while disabled-focused
 * has its own.
 */
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class LifeStyleIconColorPreset : ColorPreset
    {
        public LifeStyleIconColorPreset()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Lifestyle_Icon_70";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.Selected] = "CC_Lifestyle_Icon_100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Lifestyle_Icon_30";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic230";
        }
    }
}
