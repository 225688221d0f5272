using System.Globalization;
using System.Resources;

namespace Tizen.TV.Service.Wizard.Text.TextResource
{
    /// <summary>
    /// The wizard's translatable texts, by text id, in the culture Culture names (the platform
    /// ships them as a text DLL of their own; no part holds them, so they are built here).
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("Tizen.TV.Service.Wizard.Text.TextResource.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string COM_SID_NEXT => ResourceManager.GetString("COM_SID_NEXT", Culture);
        public static string COM_SID_PREVIOUS => ResourceManager.GetString("COM_SID_PREVIOUS", Culture);
        public static string COM_SID_SKIP => ResourceManager.GetString("COM_SID_SKIP", Culture);
        public static string REP_DEVICE_TV => ResourceManager.GetString("REP_DEVICE_TV", Culture);
    }
}
