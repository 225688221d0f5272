/*
 * Registers this app's named styling resources with the FLUX and UI-config libraries. It adds the
 * icon overlay color preset under "CP_Workspace_OverlayColor", then loads three JSON color chip
 * tables from the app's image resources, one after another.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    public class PresetController
    {
        /// <summary>
        /// Static and stateless. Anything that looks these presets or chips up by name can find
        /// them only once this method has run.
        /// </summary>
        public static void RegisterPresets()
        {
            // ColorPreset
            ColorPresetManager.RegisterColorPreset("CP_Workspace_OverlayColor", new PConScreenIconOverlayColor());

            // ColorChip
            ColorChipTable.Instance.UpdateColorChipTable(ResourcePConScreen.GetImageResource("HomeCustom_ColorTable.json"));
            ColorChipTable.Instance.UpdateColorChipTable(ResourcePConScreen.GetImageResource("pcontv_custom_colortable.json"));
            ColorChipTable.Instance.UpdateColorChipTable(ResourcePConScreen.GetImageResource("Workspace_custom_colortable_2022.json"));
        }
    }
}
