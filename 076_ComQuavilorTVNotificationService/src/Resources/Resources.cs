using System.Globalization;
using System.Resources;

namespace NotificationServiceAppTextResources
{
    /// <summary>
    /// The service's translatable texts, by text id, in the culture Culture names.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager => resourceMan ??= new ResourceManager("NotificationServiceAppTextResources.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture { get; set; }
    }
}
