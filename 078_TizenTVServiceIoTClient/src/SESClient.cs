/*
 * Wraps the hub service's native client library: ClientService turns each native call's integer
 * result into a logged true/false through Check, and SESClient reads the connection state through
 * ClientService. The operation calls (init, deinit, subscribe, unsubscribe, accessory list) only
 * log a failure and never throw or return it. The getters fill their out value with a fallback
 * when the call fails. Strings the library hands out are copied into managed strings by TakeString
 * and then released with the C free call, so no native string outlives its getter.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// The hub service's client connection (the SES client): the event callback it calls with one
    /// JSON event, and whether it is connected to the server.
    /// </summary>
    internal static class SESClient
    {
        /// <summary>
        /// Cdecl lets the library call this delegate through a plain function pointer, and the
        /// runtime copies the native text into eventDetails. The delegate instance passed to
        /// SubscribeClientEvent must stay referenced from managed code until
        /// UnsubscribeClientEvent, because the library holds only a function pointer that the
        /// garbage collector cannot see.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void EventCallback(string eventDetails, IntPtr userData);

        /// <summary>
        /// Queries the library on every read and caches nothing. It is false both when the library
        /// reports no connection and when the status query itself fails; Check logs that failure.
        /// </summary>
        internal static bool ClientIsConnect
        {
            get
            {
                ClientService.GetConnectionStatus(out bool isConnect);
                return isConnect;
            }
        }
    }

    /// <summary>
    /// The calls of the native SES client library. Strings that it hands out are the caller's,
    /// and are freed after they are copied.
    /// </summary>
    internal static class ClientService
    {
        /// <summary>
        /// The runtime loads this library on the first call to any import below. If the file cannot
        /// be loaded, that call throws DllNotFoundException instead of returning an error code.
        /// </summary>
        private const string Library = "libses-client.so";

        [DllImport(Library, EntryPoint = "ses_client_init")]
        private static extern int ses_client_init();

        [DllImport(Library, EntryPoint = "ses_client_deinit")]
        private static extern int ses_client_deinit();

        [DllImport(Library, EntryPoint = "ses_client_subscribe_event")]
        private static extern int ses_client_subscribe_event(SESClient.EventCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "ses_client_unsubscribe_event")]
        private static extern int ses_client_unsubscribe_event(SESClient.EventCallback callback);

        [DllImport(Library, EntryPoint = "ses_client_get_client_status")]
        private static extern int ses_client_get_client_status(out int status);

        [DllImport(Library, EntryPoint = "ses_client_get_connection_status")]
        private static extern int ses_client_get_connection_status(out int connected);

        [DllImport(Library, EntryPoint = "ses_client_get_sso_uid")]
        private static extern int ses_client_get_sso_uid(out IntPtr uid);

        /// <summary>
        /// mnmn and vid are passed as null-terminated strings. The metadata pointer must be
        /// released with free once its text has been copied, which GetUiMeta does through
        /// TakeString.
        /// </summary>
        [DllImport(Library, EntryPoint = "ses_client_get_ui_metadata")]
        private static extern int ses_client_get_ui_metadata(string mnmn, string vid, out IntPtr metadata);

        [DllImport(Library, EntryPoint = "ses_client_request_accessory_list")]
        private static extern int ses_client_request_accessory_list();

        [DllImport(Library, EntryPoint = "ses_client_get_client_info")]
        private static extern int ses_client_get_client_info(out IntPtr info);

        /// <summary>
        /// This free must only receive memory the library got from the C allocator, and each
        /// pointer must be freed exactly once.
        /// </summary>
        [DllImport("libc", EntryPoint = "free")]
        private static extern void free(IntPtr ptr);

        /// <summary>
        /// A failed init or deinit is only logged, so the caller gets no signal that it failed.
        /// </summary>
        internal static void InitClient() => Check(ses_client_init(), "init");
        internal static void DeinitClient() => Check(ses_client_deinit(), "deinit");
        internal static void SubscribeClientEvent(SESClient.EventCallback callback, IntPtr userData) => Check(ses_client_subscribe_event(callback, userData), "subscribe");
        /// <summary>
        /// Pass the same delegate instance that was subscribed, because a different instance
        /// marshals to a different function pointer.
        /// </summary>
        internal static void UnsubscribeClientEvent(SESClient.EventCallback callback) => Check(ses_client_unsubscribe_event(callback), "unsubscribe");
        internal static void RequestAccessoryList() => Check(ses_client_request_accessory_list(), "request accessory list");

        internal static void GetClientStatus(out ClientStatus status)
        {
            // NetworkDisable is the fallback whenever the query fails. On success the native int
            // is cast with no range check, so an unlisted value becomes a ClientStatus with no
            // named member.
            status = ClientStatus.NetworkDisable;
            if (Check(ses_client_get_client_status(out int value), "client status"))
            {
                status = (ClientStatus)value;
            }
        }

        internal static void GetConnectionStatus(out bool isConnect)
        {
            // The && short-circuits, so connected is only looked at after a 0 return. Any nonzero
            // value, such as 1 or -1, counts as connected.
            isConnect = Check(ses_client_get_connection_status(out int connected), "connection status") && connected != 0;
        }

        internal static void GetConnectedSsoUid(out string ssoUid)
        {
            // A failed call gives string.Empty. A successful call that returns a zero pointer
            // gives null, because TakeString returns null for it.
            ssoUid = Check(ses_client_get_sso_uid(out IntPtr uid), "sso uid") ? TakeString(uid) : string.Empty;
        }

        internal static void GetUiMeta(string mnmn, string vid, out string metadata)
        {
            metadata = Check(ses_client_get_ui_metadata(mnmn, vid, out IntPtr value), "ui metadata") ? TakeString(value) : string.Empty;
        }

        internal static void GetClientInfo(out string info)
        {
            // Unlike the other string getters, a failed call here gives null rather than
            // string.Empty. Callers must therefore null-check info in both the failure case and
            // the zero-pointer case.
            info = Check(ses_client_get_client_info(out IntPtr value), "client info") ? TakeString(value) : null;
        }

        /// <summary>
        /// Treats 0 as success and any other value as failure. For example, ret -22 with what
        /// "init" logs "SES client init failed: -22" and returns false. Returning a bool lets the
        /// getters use it directly in &amp;&amp; and ?: expressions.
        /// </summary>
        private static bool Check(int ret, string what)
        {
            if (ret != 0)
            {
                Log.Error(Constant.tag, "SES client " + what + " failed: " + ret);
            }
            return ret == 0;
        }

        /// <summary>
        /// The pointer must not be used after this returns. A zero pointer is neither read nor
        /// freed.
        /// </summary>
        private static string TakeString(IntPtr value)
        {
            if (value == IntPtr.Zero)
            {
                return null;
            }
            // Reads bytes up to the first zero byte and decodes them as UTF-8. The copy has to
            // happen before free on the next line.
            string text = Marshal.PtrToStringUTF8(value);
            free(value);
            return text;
        }
    }
}
