/*
 * Loads a custom color-chip table from a JSON resource and registers named color presets and
 * component presets with the FLUX managers. Everything happens in one static Initialize call, and
 * the class keeps no state of its own. The card presets are keyed by their type names and the
 * ambient setting track presets by literal strings.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.NUI;

using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class AppPresetControl
    {
        /// <summary>
        /// Expression-bodied getter, so the resource path is resolved again through UIUtil on every
        /// access rather than cached.
        /// </summary>
        public static string LIFESTYLE_BROWSER_CUSTOM_COLORCHIP => UIUtil.GetResourcePath("Lifestyle_custom_colortable_2023.json");

        public static void Initialize()
        {
            // The color-chip table is updated before any color preset is registered, which keeps
            // the table load first in the start-up sequence.
            ColorChipTable.Instance.UpdateColorChipTable(LIFESTYLE_BROWSER_CUSTOM_COLORCHIP);

            ColorPresetManager.RegisterColorPreset("CP_Lifestyle_Icon_1", new LifeStyleIconColorPreset());
            ColorPresetManager.RegisterColorPreset("CP_Lifestyle_Index", new LifeStyleIndexColorPreset());
            ColorPresetManager.RegisterColorPreset("CP_Lifestyle_Plane105", new LifeStylePlaneColorPreset());

            // Keys come from nameof, so renaming one of these card preset classes also changes the
            // string it is registered under.
            PresetManager.RegisterPreset(nameof(FolderCardPreset), typeof(FolderCardPreset));
            PresetManager.RegisterPreset(nameof(AlphabetCardPreset), typeof(AlphabetCardPreset));
            PresetManager.RegisterPreset(nameof(MemberCardPreset), typeof(MemberCardPreset));
            PresetManager.RegisterPreset(nameof(NonMemberCardPreset), typeof(NonMemberCardPreset));
            PresetManager.RegisterPreset(nameof(NonMemberDiscountCardPreset), typeof(NonMemberDiscountCardPreset));
            PresetManager.RegisterPreset(nameof(RenewMemberCardPreset), typeof(RenewMemberCardPreset));
            PresetManager.RegisterPreset(nameof(CouponCardPreset), typeof(CouponCardPreset));


            // These track presets use literal keys instead, so renaming a nested SettingPreset
            // type leaves its registered key unchanged.
            PresetManager.RegisterPreset("I_AMB_Brightness_Track",
                    typeof(SettingPreset.BrightnessTrackPreset));
            PresetManager.RegisterPreset("I_AMB_Saturation_Track",
                typeof(SettingPreset.SaturationTrackPreset));
            PresetManager.RegisterPreset("I_AMB_ColorTone_Track",
                typeof(SettingPreset.ColorToneTrackPreset));
            PresetManager.RegisterPreset("I_AMB_RedTone_Track",
                typeof(SettingPreset.RedToneTrackPreset));
            PresetManager.RegisterPreset("I_AMB_GreenTone_Track",
                typeof(SettingPreset.GreenToneTrackPreset));
            PresetManager.RegisterPreset("I_AMB_BlueTone_Track",
                typeof(SettingPreset.BlueToneTrackPreset));
            PresetManager.RegisterPreset("I_AMB_Custom_Indicator",
                typeof(SettingPreset.CustomIndicatorPreset));

        }
    }
}
