/*
 * Defines two color presets, each mapping the same six visual states to color chip names.
 * Globals.CreateSmartThingsColorChip registers both with ColorPresetManager under preset names
 * that views can look up.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    /// <summary>
    /// The three unfocused states share one SmartThings background chip and the three focused
    /// states share a different chip, so selecting or disabling the card never changes its color;
    /// only focus does.
    /// </summary>
    public class CCSmartThings : ColorPreset
    {
        public CCSmartThings()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_SmartThings_BG100";
            ColorPresetSet[StateUtility.Selected] = "CC_SmartThings_BG100";
            ColorPresetSet[StateUtility.Disabled] = "CC_SmartThings_BG100";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_BG1100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_BG1100";
        }
    }//end of class CCSmartThings

    /// <summary>
    /// The color depends only on whether the item is selected or disabled; each focused state
    /// repeats the chip of its unfocused state, so focus has no visible effect.
    /// </summary>
    public class CCSmartThings2100Info : ColorPreset
    {
        public CCSmartThings2100Info()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Basic2100";
            ColorPresetSet[StateUtility.Selected] = "CC_Point4100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic240";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Point4100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";
        }
    }//end of class CCSmartThings2100Info
}
