/*
 * Turns the callback-based SSO auth-code request into a method that returns the response string,
 * and reports login status. GetAuthCodeAsync contains no await, so it blocks its thread on an
 * event until the callback sets it, cancellation sets it, or 30 s pass.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen;
using Tizen.TV.Service.Sso;
namespace Com.Quavilor.TV.CLServerConnectionLCC.Internal
{
    class SsoUtil
    {
        public static async Task<string> GetAuthCodeAsync(string clientID, CancellationToken ct)
        {
            var authCode = "";
            var timeout = new ManualResetEvent(false);
            var res = -1;
            Sso.RequestAuthcodeCallback cb = (IntPtr userData, int result, String responseData) =>
            {
                Tizen.Log.Error("CLServerConnection", "cb " + result);
                res = result;
                authCode = responseData;
                timeout.Set();
            };
            ct.ThrowIfCancellationRequested();
            // Cancellation sets the same event, so the wait ends early and the check below throws.
            ct.Register(() => timeout.Set());
            Sso.RequestAuthcode(clientID, "", cb, IntPtr.Zero);
            if (!timeout.WaitOne(30 * 1000)) {
                throw new TimeoutException("auth code timeout");
            }
            ct.ThrowIfCancellationRequested();
            // A nonzero result code or an empty response counts as failure.
            if (res != 0 || authCode == "")
            {
                throw new Exception("failed to get auth code");
            }
            return authCode;
        }

        public static bool IsSSOLoggedIn()
        {
            int status = Sso.GetLoginStatus();
            Tizen.Log.Error("CLServerConnection", status.ToString());
            // Only status 1 returns true.
            return status == 1;
        }
    }
}
