// Stand-in for the TV's server request helper (Tizen.TV.Network.Curl): the header names and
// values that it adds to server requests (user token, device id, account token) come from the
// run's settings: curl.usertoken.key/value, curl.duid.key/value, curl.atoken.key/value.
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
    }
}
