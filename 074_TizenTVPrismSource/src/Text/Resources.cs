using System.Globalization;
using System.Resources;

namespace Com.Quavilor.TV.Wizard.Hotplug.Text.TextResource
{
    /// <summary>
    /// The hotplug wizard's translatable texts, by text id, in the culture Culture names (the
    /// platform ships them as the activity's text DLL, Com.Quavilor.TV.Wizard.Hotplug.Text.dll; no
    /// part holds them, so the screens that read them carry them here).
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("Com.Quavilor.TV.Wizard.Hotplug.Text.TextResource.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string TV_SID_OOBE_CAJUL_REMOTE_SCANNING_DEVICE => ResourceManager.GetString("TV_SID_OOBE_CAJUL_REMOTE_SCANNING_DEVICE", Culture);
        public static string TV_SID_SOURCE_CAN_EASILY_CONTORL_DETECTED_DEVICES_SMART_REMOTE => ResourceManager.GetString("TV_SID_SOURCE_CAN_EASILY_CONTORL_DETECTED_DEVICES_SMART_REMOTE", Culture);
    }
}
