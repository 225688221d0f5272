/*
 * Registers, once per process, the card presets and the tile color preset that TileCard refers to
 * by name, choosing which card presets to register from ResourcePConScreen.workMode.
 */
using Tizen.TV.FLUX.Component;

using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.TV.Service.ViewPlugin
{
    public static class PresetConfig
    {
        /// <summary>
        /// Set at the end of the first Init so later calls skip registration.
        /// </summary>
        public static bool isInited;
        public static void Init()
        {
            if (!isInited)
            {
                // Work mode registers only the two monitor presets; otherwise only
                // "C_HorizontalCard_01", the default preset of TileCard, is registered.
                if (ResourcePConScreen.workMode)
                {
                    PresetManager.RegisterPreset("C_HorizontalMonitorCard_01", typeof(HorizontalCardMonitorPreset)); // Monitor
                    PresetManager.RegisterPreset("C_HorizontalMonitorTestCard_01", typeof(HorizontalCardMonitorTestPreset)); // Monitor Test 
                }
                else
                    PresetManager.RegisterPreset("C_HorizontalCard_01", typeof(HorizontalCardPreset));
                ColorPresetManager.RegisterColorPreset("CP_TileCustomColorPreset", new TileCustomColorPreset()); // PConTV
                isInited = true;
            }
        }
    }

    public class TileCustomColorPreset : CPPlane220
    {
        public TileCustomColorPreset()
        {
            // workMode is read when Init builds the single registered instance, so a later change
            // of workMode does not change the registered color.
            this.ColorPresetSet[StateUtility.Normal] = ResourcePConScreen.workMode ? "CC_work_BG_140" : "CC_PConTV_BG_130";
        }
    }
}
