/*
 * Obtains an SSO auth code and reports whether the user is logged in. GetAuthCodeAsync turns the
 * callback-based Sso.RequestAuthcode into a blocking wait with a 30-second timeout and
 * cancellation. Its callback stays in the shared pendingCallbacks list from just before the
 * request until it runs, and passes its result back through captured locals and a
 * ManualResetEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common
{
    class SsoUtil
    {
        const int TIMEOUT = 30000; //msec

        // Keeps each callback reachable until the service has invoked it.
        static readonly List<Tizen.TV.Service.Sso.Sso.RequestAuthcodeCallback> pendingCallbacks =
            new List<Tizen.TV.Service.Sso.Sso.RequestAuthcodeCallback>();

        /// <summary>
        /// There is no await in this method, so it runs synchronously on the calling thread and
        /// blocks in WaitOne for up to 30 seconds. Failures reach the caller as a faulted or
        /// canceled task.
        /// </summary>
        public static async Task<string> GetAuthCodeAsync(string clientID, CancellationToken ct)
        {
            string authCode = "";

            using (ManualResetEvent timeout = new ManualResetEvent(false))
            {
                int res = -1;

                Tizen.TV.Service.Sso.Sso.RequestAuthcodeCallback cb = null;
                cb =
                    delegate(IntPtr userData, int result, string responseData)
                {
                    lock (pendingCallbacks)
                    {
                        pendingCallbacks.Remove(cb);
                    }
                    if (FSSystemProperty.IsDevelopMode)
                    {
                        FSLogger.ErrorC("cb %d1", result);
                    }
                    res = result;
                    authCode = responseData;
                    try
                    {
                        // The callback can arrive after the wait timed out and the event was
                        // disposed, so an ObjectDisposedException from Set is ignored.
                        timeout.Set();
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                };

                ct.ThrowIfCancellationRequested();
                // Cancellation only wakes the wait. The registration is disposed before the event
                // is, so this delegate never touches a disposed event.
                using (ct.Register(delegate
                {
                    timeout.Set();
                }, false))
                {
                    lock (pendingCallbacks)
                    {
                        // Added before RequestAuthcode, so even a callback fired during that call
                        // finds itself in the list to remove.
                        pendingCallbacks.Add(cb);
                    }
                    Tizen.TV.Service.Sso.Sso.RequestAuthcode(clientID, "", cb, IntPtr.Zero);

                    if (!timeout.WaitOne(TIMEOUT))
                    {
                        throw new TimeoutException("auth code timeout");
                    }
                }

                // Turns a wake-up caused by cancellation into OperationCanceledException instead
                // of treating it as a result.
                ct.ThrowIfCancellationRequested();

                if (res != 0 || authCode == "")
                {
                    throw new Exception("failed to get auth code");
                }

                return authCode;
            }
        }

        public static bool IsLogin()
        {
            using (new CheckTime("GetLoginStatus"))
            {
                int flagSsoLogin = Tizen.TV.Service.Sso.Sso.GetLoginStatus();

                FSLogger.DebugC("FlagSsoLogin: %d1", flagSsoLogin);

                // Only a status of exactly 1 counts as logged in; 0, negative values and any other
                // value give false.
                if (flagSsoLogin != 1)
                {
                    return false;
                }

                return true;
            }
        }

    }
}
