/*
 * Looks up a localized string by id, using the resource culture when none is given, and falls back
 * to the id itself when the lookup finds nothing.
 */
using System.Globalization;
using TextResources;

namespace NudgeService.Common
{
    public class ResourceText
    {
        public static string R(string sid, CultureInfo cultureParam = null)
        {
            if (cultureParam == null)
            {
                cultureParam = TextResources.TextResources.Resources.Culture;
            }

            return TextResources.TextResources.Resources.ResourceManager?.GetString(sid, cultureParam) ?? sid;
        }
    }
}
