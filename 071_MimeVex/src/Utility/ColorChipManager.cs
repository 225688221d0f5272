/*
 * Loads a custom color chip table from a JSON file under the app's resource path and registers
 * twelve named color presets with ColorPresetManager. RegisterColorChip is the one entry point: it
 * loads the table first and then registers each preset under a fixed key. Each key's preset comes
 * from a private getter that maps UI state combinations to chip names. The getters share no state
 * and each returns a new ColorPreset, so the public map icon text getter hands out a different
 * object from the one registered here. Two presets fill all twelve state combinations; the other
 * ten fill only the six base and focused states.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Utility
{
    /// <summary>
    /// The class holds no fields, so calling RegisterColorChip twice reloads the table and
    /// registers every key again; what a repeated key does is decided by ColorPresetManager.
    /// </summary>
    public static class ColorChipManager
    {
        /// <summary>
        /// Registers the custom color chip table and the app's color presets.
        /// </summary>
        public static void RegisterColorChip()
        {
            // The relative part starts with a slash, so a resourcePath that ends with a separator
            // yields a doubled slash in the path.
            var colorChipFile = GlobalImageResourceManager.resourcePath + "/colortable/smartthings_custom_colortable.json";
            // Runs before any registration below. Each preset stores only chip names and relies on
            // the table to turn them into colors, so keep this order when adding presets.
            ColorChipTable.Instance.UpdateColorChipTable(colorChipFile);

            // The key string is what other code looks the preset up by. The getter supplies the
            // state-to-chip map; key and getter names do not always match.
            ColorPresetManager.RegisterColorPreset("CP_SmartThings_Info2100", GetSmartThingsInfo2100Preset());

            ColorPresetManager.RegisterColorPreset("CP_SmartThings_PlaneCard", GetSmartThingsPlaneCardPreset());

            ColorPresetManager.RegisterColorPreset("CP_SmartThings_Info260", GetSmartThingsInfo260Preset());

            // The key spells "offline" in lower case while the getter name does not; the
            // registered key string is the one shown here.
            ColorPresetManager.RegisterColorPreset("CP_SmartThings_offline2100", GetSmartThingsOffline2100Preset());

            ColorPresetManager.RegisterColorPreset("CP_SmartThings_ExCardSub", GetSmartThingsExCardSubPreset());

            // The SceneBG key is served by the automation background getter.
            ColorPresetManager.RegisterColorPreset("CP_SmartThings_SceneBG", GetSmartThingsAutomationBackgroundPreset());

            // The two map icon background presets differ only in their unfocused Normal and
            // Disabled chip; both switch to CC_BG1100 when focused or selected.
            ColorPresetManager.RegisterColorPreset("CP_SmartThings_MapIconBG", GetSmartThingsMapIconBackgroundPreset());

            ColorPresetManager.RegisterColorPreset("CP_SmartThings_MapIconBG2", GetSmartThingsMapIconBackground2Preset());

            // CP_SmartThings_MapIcontext
            ColorPresetManager.RegisterColorPreset("CP_SmartThings_MapIcontext", GetSmartThingsMapIconTextPreset());

            // The PreviewIcon key is served by the preview getter, which leaves its focused states
            // empty.
            ColorPresetManager.RegisterColorPreset("CP_SmartThings_PreviewIcon", GetSmartThingsPreviewPreset());
            ColorPresetManager.RegisterColorPreset("CP_SmartThings_IrPopupMoreBtn", GetSmartThingsIrPopupMoreBtnPreset());

            ColorPresetManager.RegisterColorPreset("CP_SmartThings_PlaneCard_Off", GetSmartThingsPlaneCardOffPreset());

        }

        /// <summary>
        /// Fills all twelve state combinations, and each Checked entry repeats its unchecked
        /// counterpart; for example, NormalFocusedChecked and NormalFocused both give CC_Basic2100,
        /// so checking an item never changes this color. Selected stays CC_Point4100 with or
        /// without focus, while Normal switches from CC_BG290 to CC_Basic2100 on focus.
        /// </summary>
        private static ColorPreset GetSmartThingsInfo2100Preset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_BG290";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_Point4100";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_Basic240";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_Point4100";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";
            stInfo.ColorPresetSet[StateUtility.NormalChecked] = "CC_BG290";
            stInfo.ColorPresetSet[StateUtility.SelectedChecked] = "CC_Point4100";
            stInfo.ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic240";
            stInfo.ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic2100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Point4100";
            stInfo.ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic240";
            return stInfo;
        }

        /// <summary>
        /// Also fills twelve states, but only focus matters here. Every unfocused state gives the
        /// custom BG100 chip and every focused state gives CC_BG1100, whatever the selected,
        /// disabled or checked flag.
        /// </summary>
        private static ColorPreset GetSmartThingsPlaneCardPreset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_SmartThings_BG100";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_SmartThings_BG100";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_SmartThings_BG100";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.NormalChecked] = "CC_SmartThings_BG100";
            stInfo.ColorPresetSet[StateUtility.SelectedChecked] = "CC_SmartThings_BG100";
            stInfo.ColorPresetSet[StateUtility.DisabledChecked] = "CC_SmartThings_BG100";
            stInfo.ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_BG1100";
            return stInfo;
        }

        /// <summary>
        /// Sets only the six base and focused states; the Checked states keep whatever a new
        /// ColorPreset holds. Focus changes Normal (CC_BG260 to CC_Basic260) and Disabled (CC_BG240
        /// to CC_Basic240), but Selected stays CC_Point480.
        /// </summary>
        private static ColorPreset GetSmartThingsInfo260Preset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_BG260";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic260";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_Point480";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_Point480";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_BG240";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";
            return stInfo;
        }

        /// <summary>
        /// Focus and selection leave the color unchanged; only the two disabled states switch from
        /// the 100 chip to the 60 chip.
        /// </summary>
        private static ColorPreset GetSmartThingsOffline2100Preset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_SmartThings_OfflineFont100";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_SmartThings_OfflineFont100";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_SmartThings_OfflineFont100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_SmartThings_OfflineFont100";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_SmartThings_OfflineFont60";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_SmartThings_OfflineFont60";
            return stInfo;
        }

        /// <summary>
        /// Every unfocused state shares one chip and every focused state gives CC_BG1100, so
        /// selecting or disabling shows no change. The scene background, popup button and plane
        /// card off presets follow the same pattern.
        /// </summary>
        private static ColorPreset GetSmartThingsExCardSubPreset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_SmartThings_SubBG100";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_SmartThings_SubBG100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_SmartThings_SubBG100";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_BG1100";
            return stInfo;
        }

        private static ColorPreset GetSmartThingsAutomationBackgroundPreset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_SmartThings_SceneBG20";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_SmartThings_SceneBG20";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_SmartThings_SceneBG20";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_BG1100";
            return stInfo;
        }

        /// <summary>
        /// Selected uses CC_BG1100 even without focus, so a selected icon looks the same as a
        /// focused one; Normal and Disabled share CC_BG210.
        /// </summary>
        private static ColorPreset GetSmartThingsMapIconBackgroundPreset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_BG210";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_BG210";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_BG1100";
            return stInfo;
        }

        private static ColorPreset GetSmartThingsMapIconBackground2Preset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_SmartThings_mapiconBG";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_SmartThings_mapiconBG";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_BG1100";
            return stInfo;
        }

        /// <summary>
        /// Unlike the other getters this one is public, so other code can build its own copy; each
        /// call returns a new instance. Focus has no effect: the color changes only between normal,
        /// selected and disabled.
        /// </summary>
        public static ColorPreset GetSmartThingsMapIconTextPreset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_Point3100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_Point3100";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic120";
            return stInfo;
        }

        /// <summary>
        /// The three focused states are set to string.Empty instead of a chip name. What an empty
        /// entry yields is decided by ColorPreset and the view that applies it, not by this code.
        /// </summary>
        private static ColorPreset GetSmartThingsPreviewPreset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = string.Empty;
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_Basic1100";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = string.Empty;
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_Basic140";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = string.Empty;
            return stInfo;
        }

        private static ColorPreset GetSmartThingsIrPopupMoreBtnPreset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_BG210";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_BG210";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_BG1100";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_BG210";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_BG1100";
            return stInfo;
        }

        /// <summary>
        /// Follows the plane card preset's focus-only pattern with its own chips, registered under
        /// the key ending in _Off.
        /// </summary>
        private static ColorPreset GetSmartThingsPlaneCardOffPreset()
        {
            var stInfo = new ColorPreset();
            stInfo.ColorPresetSet[StateUtility.Normal] = "CC_SmartThings_BG85";
            stInfo.ColorPresetSet[StateUtility.NormalFocused] = "CC_SmartThings_OffFocus";
            stInfo.ColorPresetSet[StateUtility.Selected] = "CC_SmartThings_BG85";
            stInfo.ColorPresetSet[StateUtility.SelectedFocused] = "CC_SmartThings_OffFocus";
            stInfo.ColorPresetSet[StateUtility.Disabled] = "CC_SmartThings_BG85";
            stInfo.ColorPresetSet[StateUtility.DisabledFocused] = "CC_SmartThings_OffFocus";
            return stInfo;
        }
    }
}
