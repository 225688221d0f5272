/*
 * Constants shared by the library: the log tag, the request timeout, an access-token path and
 * retry values.
 */
namespace Com.Quavilor.TV.CLServerConnectionLCC.Internal
{
    class Define
    {
        /// <summary>
        /// In milliseconds; ApplyCLSettings sets this as the timeout of every request.
        /// </summary>
        public const int COMMON_TIMEOUT = 30000;
        public const string AMBIENT_CLIENT_ID = "YOUR_CLIENT_ID";
        public const string LOG_TAG = "CLServerConnection";
        public const string CIEL_S_ACCESS_TOKEN_AUTH_URL = "/auth/openapi/v1/oauth2/accesstoken";
        public const string REGENERATE_TOKEN = "REGENERATE_TOKEN";
        public const int RETRY_COUNT = 3;
    }
}
