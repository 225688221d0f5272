/*
 * Declares the native entry points of the p2p legacy library and the callback delegate shapes it
 * uses. Every function returns an int status that callers cast to P2PLegacyError, where 0 means
 * success. Getters that return text fill an out IntPtr with a native string; the caller must copy
 * it and then release it with Interop.Libc.free. Asynchronous operations take a delegate plus a
 * user-data pointer, and the native side later invokes that delegate with a result code.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Network.P2PLegacy;

internal static partial class Interop
{
    internal static class P2PLegacy
    {
        /// <summary>
        /// The manager requires this to succeed before it allows any other call here, and records
        /// the success in Globals.IsP2PLegacyInitialize.
        /// </summary>
        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_initialize")]
        public static extern int p2p_legacy_initialize();

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_deinitialize")]
        public static extern int p2p_legacy_deinitialize();

        /// <summary>
        /// The return value only says whether the request was accepted; the outcome arrives later
        /// through the callback. The delegate must therefore stay referenced from managed code
        /// until then, or the garbage collector may reclaim it.
        /// </summary>
        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_activate")]
        public static extern int p2p_legacy_activate(Interop.P2PLegacy.P2PLegacyActivationCallback callback, IntPtr userData);

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_deactivate")]
        public static extern int p2p_legacy_deactivate();

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_get_status")]
        public static extern int p2p_legacy_get_status(out int status);

        /// <summary>
        /// On success the out pointer owns a native string; the manager reads and frees it only
        /// when the return value is 0.
        /// </summary>
        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_get_mac")]
        public static extern int p2p_legacy_get_mac(out IntPtr mac);

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_get_ip")]
        public static extern int p2p_legacy_get_ip(out IntPtr ip);

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_get_subnet_mask")]
        public static extern int p2p_legacy_get_subnet_mask(out IntPtr subnet);

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_get_gateway")]
        public static extern int p2p_legacy_get_gateway(out IntPtr gateway);

        /// <summary>
        /// The manager registers one callback at a time: it sets this when the first state handler
        /// is added and unsets it when the last one is removed.
        /// </summary>
        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_set_state_changed_cb")]
        public static extern int p2p_legacy_set_state_changed_cb(Interop.P2PLegacy.P2PLegacyStateChangedCallback callback, IntPtr userData);

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_unset_state_changed_cb")]
        public static extern int p2p_legacy_unset_state_changed_cb();

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_connect")]
        public static extern int p2p_legacy_connect(Interop.P2PLegacy.P2PLegacyConnectedCallback callback, IntPtr userData);

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_get_connected_ap")]
        public static extern int p2p_legacy_get_connected_ap(out IntPtr ap);

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_disconnect")]
        public static extern int p2p_legacy_disconnect();

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_init_ap")]
        public static extern int p2p_legacy_init_ap();

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_deinit_ap")]
        public static extern int p2p_legacy_deinit_ap();

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_set_ssid")]
        public static extern int p2p_legacy_set_ssid(string ssid);

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_set_passphrase")]
        public static extern int p2p_legacy_set_passphrase(string passphrase);

        /// <summary>
        /// The enum is passed as its underlying int, so its member values must match the native
        /// numbering.
        /// </summary>
        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_set_security_type")]
        public static extern int p2p_legacy_set_security_type(P2PLegacySecurityType security);

        [DllImport(Libraries.P2PLegacy, EntryPoint = "p2p_legacy_set_frequency")]
        public static extern int p2p_legacy_set_frequency(int frequency);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void P2PLegacyActivationCallback(int result, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void P2PLegacyConnectedCallback(int result, IntPtr userData);

        /// <summary>
        /// Despite the parameter name, the int delivered here is a P2PLegacyState value, not an
        /// error code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void P2PLegacyStateChangedCallback(int result, IntPtr userData);
    }
}
