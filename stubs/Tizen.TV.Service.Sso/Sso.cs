// Stand-in for the TV's sign-in service (Tizen.TV.Service.Sso). The account comes from the run's
// settings: sso.login=1 (signed in; default 0), sso.guid=<account id>, sso.authcode=<code>. An
// auth-code request prints `sso: authcode <clientId>` and answers on a worker thread: 0 and the
// code when signed in with a code set, -1 and no code otherwise.
using System;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.TV.Service.Sso
{
    public static class Sso
    {
        public delegate void RequestAuthcodeCallback(IntPtr userData, int result, string responseData);

        /// <summary>1 when signed in, 0 when not.</summary>
        public static int GetLoginStatus()
        {
            return int.TryParse(Host.Setting("sso.login", "0"), out var v) ? v : 0;
        }

        public static string GetGuid()
        {
            return Host.Setting("sso.guid", "");
        }

        public static void RequestAuthcode(string clientId, string scope, RequestAuthcodeCallback callback, IntPtr userData)
        {
            Host.Print("sso", "authcode " + clientId);
            string code = GetLoginStatus() == 1 ? Host.Setting("sso.authcode") : null;
            Task.Run(() => callback?.Invoke(userData, code != null ? 0 : -1, code ?? ""));
        }
    }
}
