/*
 * Colour presets that map each of twelve StateUtility states to a colour chip name.
 * PresetController registers one instance of each class under a CP_ name. Every constructor fills
 * all twelve states, and each Checked state copies its unchecked counterpart, so the checked flag
 * never changes the colour. The classes fall into two shapes. One shape has four distinct names:
 * normal, disabled, disabled focused, and a shared name for the other selected or focused states.
 * The other has two names: one for normal and disabled, one for every selected or focused state.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Registered as CP_Eden_Info_8100. It uses the four-name shape, mixing CC_Basic names for the
    /// normal and disabled states with CC_Eden_Basic names for the rest.
    /// </summary>
    public class FSColorPresetInfo8100 : ColorPreset
    {
        public FSColorPresetInfo8100()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            // Selected, normal focused and selected focused all share one name.
            ColorPresetSet[StateUtility.Selected] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Eden_Basic_8100";
            // Disabled focused gets its own name, apart from both the disabled and the focused
            // colours.
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Eden_Basic_840";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Eden_Basic_840";
        }
    }

    /// <summary>
    /// Registered as CP_Eden_Info_130. It uses the two-name shape: CC_Eden_Info_130 for unfocused
    /// normal and disabled, and CC_Eden_Info_1100 for any selected or focused state.
    /// </summary>
    public class FSColorPresetInfo130 : ColorPreset
    {
        public FSColorPresetInfo130()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Eden_Info_130";
            ColorPresetSet[StateUtility.Selected] = "CC_Eden_Info_1100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Eden_Info_130";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Eden_Info_1100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Eden_Info_1100";
            // Unlike the four-name presets, disabled focused here looks the same as any other
            // focused state.
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Eden_Info_1100";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Eden_Info_130";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Eden_Info_1100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Eden_Info_130";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Eden_Info_1100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Eden_Info_1100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Eden_Info_1100";
        }
    }

    /// <summary>
    /// Registered as CP_Eden_Info_230. It has the same two-name layout as FSColorPresetInfo130,
    /// using the CC_Eden_Info_230 and CC_Eden_Info_2100 names.
    /// </summary>
    public class FSColorPresetInfo230 : ColorPreset
    {
        public FSColorPresetInfo230()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Eden_Info_230";
            ColorPresetSet[StateUtility.Selected] = "CC_Eden_Info_2100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Eden_Info_230";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Eden_Info_2100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Eden_Info_2100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Eden_Info_2100";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Eden_Info_230";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Eden_Info_2100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Eden_Info_230";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Eden_Info_2100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Eden_Info_2100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Eden_Info_2100";
        }
    }

    /// <summary>
    /// Registered as CP_Eden_Info_330. It has the same two-name layout as FSColorPresetInfo130,
    /// using the 330 and 3100 names.
    /// </summary>
    public class FSColorPresetInfo330 : ColorPreset
    {
        public FSColorPresetInfo330()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Eden_Info_330";
            ColorPresetSet[StateUtility.Selected] = "CC_Eden_Info_3100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Eden_Info_330";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Eden_Info_3100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Eden_Info_3100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Eden_Info_3100";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Eden_Info_330";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Eden_Info_3100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Eden_Info_330";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Eden_Info_3100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Eden_Info_3100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Eden_Info_3100";
        }
    }

    /// <summary>
    /// Registered as CP_Eden_Info_430. It has the same two-name layout, using the 430 and 4100
    /// names.
    /// </summary>
    public class FSColorPresetInfo430 : ColorPreset
    {
        public FSColorPresetInfo430()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Eden_Info_430";
            ColorPresetSet[StateUtility.Selected] = "CC_Eden_Info_4100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Eden_Info_430";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Eden_Info_4100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Eden_Info_4100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Eden_Info_4100";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Eden_Info_430";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Eden_Info_4100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Eden_Info_430";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Eden_Info_4100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Eden_Info_4100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Eden_Info_4100";
        }
    }

    /// <summary>
    /// Registered as CP_Eden_Info_530. It has the same two-name layout, using the 530 and 5100
    /// names.
    /// </summary>
    public class FSColorPresetInfo530 : ColorPreset
    {
        public FSColorPresetInfo530()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Eden_Info_530";
            ColorPresetSet[StateUtility.Selected] = "CC_Eden_Info_5100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Eden_Info_530";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Eden_Info_5100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Eden_Info_5100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Eden_Info_5100";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Eden_Info_530";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Eden_Info_5100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Eden_Info_530";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Eden_Info_5100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Eden_Info_5100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Eden_Info_5100";
        }
    }

    /// <summary>
    /// Registered as CP_Eden_Info_1100. It uses the four-name shape of FSColorPresetInfo8100, but
    /// with CC_Basic names only, so normal and disabled match that preset while the highlight
    /// differs.
    /// </summary>
    public class FSColorPresetInfo1100 : ColorPreset
    {
        public FSColorPresetInfo1100()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            // Selected, normal focused and selected focused share CC_Basic2100.
            ColorPresetSet[StateUtility.Selected] = "CC_Basic2100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic2100";
            // Disabled focused uses CC_Basic240, apart from both the disabled and the focused
            // colours.
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Basic2100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic240";
        }
    }
}
