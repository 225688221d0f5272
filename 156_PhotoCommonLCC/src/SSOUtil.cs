/*
 * Wraps the TV SSO service. GetAuthCodeAsync turns the callback-based auth code request into a
 * waiting call that returns the response string, and IsSSOLoggedIn reports whether the login
 * status equals 1.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.Sso;

namespace PhotoCommonLCC
{
    internal class SSOUtil
    {
        public static async Task<string> GetAuthCodeAsync(string clientID, CancellationToken ct)
        {
            string authCode = "";

            // Set by the SSO callback or by cancellation, whichever comes first.
            ManualResetEvent timeout = new ManualResetEvent(false);

            int res = -1;

            Sso.RequestAuthcodeCallback callback = (IntPtr userData, int result, string responseData) =>
            {
                LOG.E("cb " + result);
                res = result;
                authCode = responseData;
                timeout.Set();
            };

            ct.ThrowIfCancellationRequested();
            // Cancellation sets the same event to end the wait early, and the check after the wait
            // tells it apart from a real reply.
            ct.Register(() => timeout.Set());

            Sso.RequestAuthcode(clientID, "", callback, IntPtr.Zero);

            // WaitOne blocks the calling thread; the method contains no await.
            if (!timeout.WaitOne(DEFINE.COMMON.TIMEOUT))
            {
                throw new TimeoutException("auth code timeout");
            }

            ct.ThrowIfCancellationRequested();

            // Success requires result 0 and a non-empty response.
            if (res != 0 || authCode == "")
            {
                throw new Exception("failed to get auth code");
            }

            return authCode;
        }

        public static bool IsSSOLoggedIn()
        {
            var logstatus = Sso.GetLoginStatus();

            LOG.E(logstatus.ToString());

            if (logstatus == 1)
            {
                return true;
            }

            return false;
        }
    }
}
