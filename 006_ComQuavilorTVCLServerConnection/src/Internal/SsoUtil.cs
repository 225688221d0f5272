/*
 * Turns the callback-based Sso auth-code request into a call that returns when the callback fires,
 * cancellation comes or 30 seconds pass, and reports the login status as a bool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.Sso;

namespace Com.Quavilor.TV.CLServerConnection.Internal
{
    internal class SsoUtil
    {
        public static async Task<string> GetAuthCodeAsync(string clientID, CancellationToken ct)
        {
            string authCode = "";
            ManualResetEvent timeout = new ManualResetEvent(false);
            int res = -1;
            // Stores the result and response, then signals the event the caller waits on.
            Sso.RequestAuthcodeCallback cb = (IntPtr userData, int result, string responseData) =>
            {
                Tizen.Log.Error("CLServerConnection", "cb " + result + " length : " + (responseData == null ? 0 : responseData.Length));
                res = result;
                authCode = responseData;
                timeout.Set();
            };
            ct.ThrowIfCancellationRequested();
            // Cancellation signals the same event, ending the wait at once; the check below turns
            // it into OperationCanceledException.
            ct.Register(() =>
            {
                timeout.Set();
            });
            Sso.RequestAuthcode(clientID, "", cb, IntPtr.Zero);
            // The method has no await, so this blocks the calling thread for up to 30 seconds.
            if (timeout.WaitOne(30 * 1000) == false)
            {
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
            int res = Sso.GetLoginStatus();
            Tizen.Log.Error("CLServerConnection", res.ToString());
            // Only a status of 1 counts as logged in.
            if (res != 1)
            {
                return false;
            }
            return true;
        }
    }
}
