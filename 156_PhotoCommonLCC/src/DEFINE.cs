/*
 * Shared constants for the cloud photo service (identifiers, domains and the photo API path) and
 * common settings: a client identifier, time spans, a retry limit, a token marker string and a
 * vconf key.
 */
namespace PhotoCommonLCC
{
    static class DEFINE
    {
        public static class SCLOUD
        {
            public static readonly string APP_ID = "YOUR_APP_ID";
            public static readonly string DEVICE_ID = "YOUR_DEVICE_ID";
            public static readonly string DOMAIN_URL = "https://api.quavilorcloud.com";
            public static readonly string DOMAIN_URL_CHINA = "https://api.quavilorcloudcn.com";
            public static readonly string API_PHOTOS = "/media/v1/photos";
        }
        public static class COMMON
        {
            public static readonly string AMBIENT_CLIENT_ID = "YOUR_APP_ID";
            /// <summary>
            /// Time values are in milliseconds: SECONDS is 1000, so TIMEOUT is 60000 and
            /// TIMEOUT_DOWNLOAD is 30 * 60000 = 1800000.
            /// </summary>
            public static readonly int SECONDS = 1000;         // 1 seconds
            public static readonly int MINUTES = 60 * SECONDS; // 60 seconds
            public static readonly int TIMEOUT = 1 * MINUTES;  // 60 seconds
            public static readonly int TIMEOUT_DOWNLOAD = 30 * MINUTES;  // 30 minutes
            public static readonly int RETRY_MAX = 3;
            public static readonly string REGENERATE_TOKEN = "REGENERATE_TOKEN";

            public static readonly string VCONF_KEY_SAT = "db/ambient/cl_server/sat_info";
        }
    }
}
