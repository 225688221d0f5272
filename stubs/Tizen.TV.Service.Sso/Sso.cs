// Stand-in for the TV's sign-in service (Tizen.TV.Service.Sso). The account comes from the run's
// settings: sso.login=1 (signed in; default 0), sso.guid=<account id>, sso.authcode=<code>. An
// auth-code request prints `sso: authcode <clientId>` and answers on a worker thread: 0 and the
// code when signed in with a code set, -1 and no code otherwise. The accounts on the TV and the
// account commands: Sso.Accounts.cs.
using System;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        public delegate void RequestAuthcodeCallback(IntPtr userData, int result, string responseData);

        /// <summary>1 when signed in, 0 when not (the run's sso.login, then what sign-ins and sign-outs did).</summary>
        public static int GetLoginStatus()
        {
            return Accounts.LoggedIn ? 1 : 0;
        }

        /// <summary>The signed-in user's id: setting sso.loginuid; empty when nobody is signed in.</summary>
        public static string GetLoginUid()
        {
            return GetLoginStatus() == 1 ? Host.Setting("sso.loginuid", "") : "";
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
