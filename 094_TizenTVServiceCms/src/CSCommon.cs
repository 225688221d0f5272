/*
 * Holds the shared log tag and the common string-plus-object callback signature.
 */
namespace Tizen.TV.Service.Cms
{
    public static class LogTag
    {
        public const string Tag = "CMS_API_DOT_NET";
    }

    public delegate void CMSCommonCallback(string res, object obj);
}
