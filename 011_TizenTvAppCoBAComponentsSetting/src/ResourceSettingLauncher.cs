namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using Newtonsoft.Json;
    using Tizen.Tv.App.CoBA.Components.Hotel;

    /// <summary>
    /// Resources of the setting root (CompSetting, s/setting) and the system settings entry: the
    /// voice name and the launcher's UI JSON, read through ResourceSettingHelper (the setting's text
    /// library, 183).
    /// </summary>
    public sealed class ResourceSettingLauncher
    {
        /// <summary>The name the settings are called by voice.</summary>
        public static string VoiceName()
        {
            return ResourceSettingHelper.Text("COM_SID_SETTINGS");
        }

        /// <summary>
        /// The launcher layer: its title (Settings) and type; with the TTS user service on
        /// (ttsUserService != 0) the title is the one the voice guide reads, the accessibility
        /// shortcuts.
        /// </summary>
        public static string Data(int ttsUserService)
        {
            ResourceCommon res = new ResourceCommon();
            res.type = "Layer";
            res.title = ResourceSettingHelper.Text(ttsUserService != 0 ? "UID_ACCESSIBILITY_SHORTCUTS" : "COM_SID_SETTINGS");
            return JsonConvert.SerializeObject(res);
        }
    }

    /// <summary>
    /// The edit layer's (CompSettingEditLayer) UI JSON: a layer titled Quick Settings that, as the
    /// setting layers do, separates the items before it from those after it.
    /// </summary>
    public sealed class ResourceEditLayer
    {
        public static string Data()
        {
            ResourceCommon res = new ResourceCommon();
            res.type = "Layer";
            res.item_separator = true;
            res.title = ResourceSettingHelper.Text("TV_SID_EDEN_QUICK_SETTINGS");
            return JsonConvert.SerializeObject(res);
        }
    }

    /// <summary>The store demo tile's (CompSettingStoreDemo) UI JSON: the retail (store) mode preview.</summary>
    public sealed class ResourceStoreDemo
    {
        public static string Data()
        {
            ResourcePreview res = new ResourcePreview();
            res.subtitle = ResourceSettingHelper.Text("TV_SID_OOBE_RETAIL_MODE");
            res.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/storedemo.json");
            res.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/storedemo.json");
            return JsonConvert.SerializeObject(res);
        }
    }

    /// <summary>
    /// The edit tile of the quick settings (its component is in another package); the edit layer
    /// lists it by its class id.
    /// </summary>
    public static class CompSettingEdit
    {
        public static readonly string CLASS_ID = "s/setting.layer.edit";
    }
}
