/*
 * Holds shared string keys: three cache entry names and a vconf path for the country code, exposed
 * as static readonly fields.
 */
namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    public class CommonDefines
    {
        public static readonly string CACHE_PREFER_CPLIST = "CachePreferCPList";
        public static readonly string CACHE_CONTINUE_WATCHING_CPLIST = "CacheCWCPList";
        public static readonly string CACHE_PREFER_NEXT_POLLING = "CachePreferNextPolling";
        public static readonly string VCONF_DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
    }
}
