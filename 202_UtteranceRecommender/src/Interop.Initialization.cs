/*
 * Declares the P/Invoke bindings to a native utterance recommender library loaded by absolute
 * path. Callers register a status callback, send Command values for a hint id, report app status
 * as an ANSI string, and deregister. Each native call returns an Error code. The native side only
 * holds a pointer to the registered delegate, so the caller must keep that delegate referenced
 * until deregistration or it may be garbage-collected.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Service.UtteranceRecommender;

internal static class Interop
{
    internal static class Libraries
    {
        /// <summary>
        /// The absolute path makes the runtime load this exact file rather than search library
        /// directories.
        /// </summary>
        public const string UtteranceRecommender = "/usr/lib/libcapi-utterance-recommender-tv.so";
    }

    internal static class UtteranceRecommender
    {
        //Delegate Callback
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void StatusCallbackType(ServiceStatus status, int id);

        //Error Code
        internal enum Error
        {
            /// <summary>
            /// The later members take 1 through 6 in declaration order, so reordering them would
            /// shift every code.
            /// </summary>
            Ok = 0,
            InvalidParameter,
            OutOfMemory,
            PermissionDenied,
            ServiceDisabled,
            IPCDisconnected,
            Unknown,
        }

        //Registration and Deregistration
        [DllImport(Interop.Libraries.UtteranceRecommender, EntryPoint = "utterance_recommender_register")]
        internal static extern Error utterance_recommender_register(StatusCallbackType callback);

        /// <summary>
        /// Takes no arguments, so it drops the registration made with
        /// utterance_recommender_register.
        /// </summary>
        [DllImport(Interop.Libraries.UtteranceRecommender, EntryPoint = "utterance_recommender_deregister")]
        internal static extern Error utterance_recommender_deregister();

        //Controlling Hints
        [DllImport(Interop.Libraries.UtteranceRecommender, EntryPoint = "utterance_recommender_control_hints")]
        internal static extern Error utterance_recommender_control_hints(Command command, int hintId);

        //Report Application Status
        [DllImport(Interop.Libraries.UtteranceRecommender, EntryPoint = "utterance_recommender_report_app_status")]
        internal static extern Error utterance_recommender_report_app_status([In, MarshalAs(UnmanagedType.LPStr)] string status);
    }
}
