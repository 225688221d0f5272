/*
 * Registers tile view presets and colour presets with the UI framework, and loads colour chip
 * tables from JSON files. A single static list records both system icon preset names and JSON
 * paths, so repeat registrations can be skipped.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class PresetController
    {
        /// <summary>
        /// Static, process-wide record shared by both registration methods; entries are never
        /// removed.
        /// </summary>
        private static List<string> colorTableList = new List<string>();

        /// <summary>
        /// Binds each colour preset class to the CP_ name that views look up.
        /// </summary>
        public static void RegisterPresets()
        {
            PresetManager.RegisterPreset("SideBarItemTileViewPreset", typeof(SideBarItemTileViewPreset));
            PresetManager.RegisterPreset("VendorLogoTileViewPreset", typeof(VendorLogoTileViewPreset));

            ColorPresetManager.RegisterColorPreset("CP_Eden_Info_8100", new FSColorPresetInfo8100());
            ColorPresetManager.RegisterColorPreset("CP_Eden_Info_130", new FSColorPresetInfo130());
            ColorPresetManager.RegisterColorPreset("CP_Eden_Info_230", new FSColorPresetInfo230());
            ColorPresetManager.RegisterColorPreset("CP_Eden_Info_330", new FSColorPresetInfo330());
            ColorPresetManager.RegisterColorPreset("CP_Eden_Info_430", new FSColorPresetInfo430());
            ColorPresetManager.RegisterColorPreset("CP_Eden_Info_530", new FSColorPresetInfo530());
            ColorPresetManager.RegisterColorPreset("CP_Eden_Info_1100", new FSColorPresetInfo1100());

            ColorPresetManager.RegisterColorPreset("CP_Eden_OverlayColor", new FSIconOverlayColor());
        }

        public static void RegisterSystemIconColorPreSet(string colorPreset, string normal = null, string selected = null, string disabled = null)
        {
            // An empty name is ignored, and a name already seen is not registered again, even with
            // different colours.
            if (!string.IsNullOrEmpty(colorPreset) && !colorTableList.Contains(colorPreset))
            {
                FSLogger.InfoC("Register ColorPreset : %s1", colorPreset);
                ColorPresetManager.RegisterColorPreset(colorPreset, new FSColorPresetSystemIcon(normal, selected, disabled));

                colorTableList.Add(colorPreset);
            }
        }

        public static void RegisterColorChipTable(string jsonFilePath)
        {
            using (CheckTime check = new CheckTime("RegisterColorChipTable"))
            {
                // A path is skipped only if it is empty, or if it was already loaded and contains
                // the theme-resource package name. Any other path is reloaded on every call.
                if (string.IsNullOrEmpty(jsonFilePath) || (colorTableList.Contains(jsonFilePath) && (jsonFilePath.Contains("com.quavilor.tv.theme-resource"))))
                {
                    return;
                }

                FSLogger.InfoC("Register ColorChipTable : %s1", jsonFilePath);
                ColorChipTable.Instance.UpdateColorChipTable(jsonFilePath);

                // The path is recorded only once, so the list holds no duplicates.
                if (!colorTableList.Contains(jsonFilePath))
                {
                    colorTableList.Add(jsonFilePath);
                }
            }
        }
    }
}
