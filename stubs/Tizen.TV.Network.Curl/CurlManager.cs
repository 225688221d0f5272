// Stand-in for the TV's server request helper (Tizen.TV.Network.Curl): the header names and
// values that it adds to server requests (user token, device id, account token) come from the
// run's settings: curl.usertoken.key/value, curl.duid.key/value, curl.atoken.key/value; the
// server a request path goes to: curl.server=<base URL> (a server on this machine, e.g.
// http://127.0.0.1:8080; without it no URI is given); the client header: curl.client.key/value.
using System.Text;
using StubHost;

namespace Tizen.TV.Network.Curl
{
    public static class CurlManager
    {
        private static void Pair(string name, string defaultKey, out StringBuilder key, out StringBuilder value)
        {
            key = new StringBuilder(Host.Setting("curl." + name + ".key", defaultKey));
            value = new StringBuilder(Host.Setting("curl." + name + ".value", ""));
        }

        public static void GetUserTokenValue(out StringBuilder key, out StringBuilder value) => Pair("usertoken", "X-User-Token", out key, out value);
        public static void GetDUIDValue(out StringBuilder key, out StringBuilder value) => Pair("duid", "X-DUID", out key, out value);
        public static void GetATokenValue(out StringBuilder key, out StringBuilder value) => Pair("atoken", "X-AToken", out key, out value);

        /// <summary>The client header's name (SmartTVClient, the name 125 sends it under) and value (empty unless the settings give it).</summary>
        public static void GetSmartTVClient(out StringBuilder key, out StringBuilder value) => Pair("client", "SmartTVClient", out key, out value);

        /// <summary>The country header's name and the TV's country code: settings curl.country.key/value.</summary>
        public static void GetCountyCode(out StringBuilder key, out StringBuilder value) => Pair("country", "X-Country", out key, out value);

        /// <summary>The TV's firmware version and firmware code: settings curl.firmversion, curl.firmcode.</summary>
        public static void GetInfoLinkFirmcodeout(out StringBuilder firmVersion, out StringBuilder firmcode)
        {
            firmVersion = new StringBuilder(Host.Setting("curl.firmversion", ""));
            firmcode = new StringBuilder(Host.Setting("curl.firmcode", ""));
        }

        /// <summary>The URI of a server path: curl.server followed by the path and query (callers give the query with or without its '?'); empty without curl.server.</summary>
        public static void GetUri(string path, string query, out StringBuilder uri)
        {
            string server = Host.Setting("curl.server");
            uri = new StringBuilder(string.IsNullOrEmpty(server) ? "" : server.TrimEnd('/') + path + (string.IsNullOrEmpty(query) ? "" : query[0] == '?' ? query : "?" + query));
        }
    }
}
