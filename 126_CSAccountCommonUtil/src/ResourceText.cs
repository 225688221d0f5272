using System.Globalization;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// Returns text from resource manager.
    /// </summary>
    public class ResourceText
    {
        /// <summary>
        /// Returns localized text for the given sid using the resource culture unless a culture is given.
        /// </summary>
        public static string R(string sid, CultureInfo cultureParam = null)
        {
            // Without a given culture, the resources' own Culture is used; if that is also null,
            // ResourceManager uses the current UI culture.
            if (cultureParam == null)
            {
                cultureParam = MyAccountTextResources.MyAccountTextResources.Resources.Culture;
            }
            // A null ResourceManager or a missing entry both fall back to the sid itself, so
            // callers always get a non-null string to display.
            return MyAccountTextResources.MyAccountTextResources.Resources.ResourceManager?.GetString(sid, cultureParam) ?? sid;
        }
    }
}
