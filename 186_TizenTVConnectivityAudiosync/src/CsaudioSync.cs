using System;
using static Tizen.TV.Connectivity.Audiosync.Interop_LIB.Audiosync;

namespace Tizen.TV.Connectivity.Audiosync
{
    /// <summary>
    /// Common attributes defined for the audiosync.
    /// </summary>
    public class AudiosyncCommonDefines
    {
        /// <summary>
        /// Type1.
        /// </summary>
        public const int M_PACKET_TYPE_32 = 1;
        /// <summary>
        /// Type2.
        /// </summary>
        public const int M_PACKET_TYPE_48 = 2;
        /// <summary>
        /// Start succeeded.
        /// </summary>
        public const int AUDIO_RX_START_SUCCESS = 1;
        /// <summary>
        /// Start Failed.
        /// </summary>
        public const int AUDIO_RX_START_FAILED = 0;
        /// <summary>
        /// Stop succeeded.
        /// </summary>
        public const int AUDIO_RX_STOP_SUCCESS = 1;
        /// <summary>
        /// Stop failed.
        /// </summary>
        public const int AUDIO_RX_STOP_FAILED = 0;
        /// <summary>
        /// Not supported.
        /// </summary>
        public const int AUDIO_RX_NOT_SUPPORT = 2;
        /// <summary>
        /// Running.
        /// </summary>
        public const int AUDIO_RX_RUNNING = 1;
        /// <summary>
        /// Stopped.
        /// </summary>
        public const int AUDIO_RX_STOPPED = 0;
    }
    /// <summary>
    /// This sets the callback response for the agent.
    /// </summary>
    public class CSaudioSync
    {
        /// <summary>
        /// Held in a static field so the delegate handed to native code stays reachable; if it were
        /// only a local, the garbage collector could reclaim it while the library still calls it.
        /// Each call to SetAudioReceivingcb replaces it, so the last instance to register wins for
        /// the whole process.
        /// </summary>
        private static Interop_LIB.Audiosync.audiosync_rx_recv_callback? audiosync_cb;
        CSaudioSync.CallbackFunc? mCallbackFunc;
        private const string LogTag = "CS_AUDIOSYNC_LOG";

        /// <summary>
        /// Sets the callback responses for the agent.
        /// </summary>
        /// <param name="cb"> function to be called back.</param>
        public void SetAudioReceivingcb(CallbackFunc cb)
        {
            Log.Info(LogTag, "Running set_audio_receiving_callback!  at1");
            mCallbackFunc = cb;

            // The lambda captures this instance, so the instance also stays alive as long as the
            // static delegate does. It reads mCallbackFunc at call time, so a later assignment on
            // the same instance takes effect without re-registering.
            audiosync_cb = (IntPtr message, int length, 
                ulong val) => { 
                    Log.Info(LogTag, "**************SUCCESS*************" + "\nLength : " + length.ToString() + ", val : " + val.ToString());
                    // Runs on whatever thread the native library uses to deliver packets, not the
                    // caller's thread. The pointer in message is only passed along, never copied
                    // here.
                    mCallbackFunc(message, length, val); };
            // Registering before StartAudiodataReceiving means packets that arrive right after
            // start already have a handler.
            set_audio_receivingcb(audiosync_cb);

            Log.Info(LogTag, "set_audio_receiving_callback returned!");

        }
        /// <summary>
        ///  Callback with the returned values after setting the response callback.
        /// </summary>
        /// <param name="message"> The received message.</param>
        /// <param name="length">The received length.</param>
        /// <param name="val">The received value.</param>
        public delegate void CallbackFunc(IntPtr message, int length, ulong val);
        /// <summary>
        /// Audio receiving starts when 32 or 48 is passed as packet_type. Returns 1 if successful.
        /// </summary>
        /// <param name="packet_type"> Packet type information.</param>
        /// <returns>Returns 1 upon success.</returns>
        public int StartAudiodataReceiving(int packet_type)
        {
            Log.Info(LogTag, "Running start_audiodata_receiving_managed!");
            // packet_type goes to the library unchecked; M_PACKET_TYPE_32 and M_PACKET_TYPE_48 are
            // the values defined for it.
            int result = start_audiodata_receiving(packet_type);
            // Only a result of exactly 1 counts as success. Any other value, including
            // AUDIO_RX_NOT_SUPPORT (2), is collapsed to 0, so callers cannot tell "not supported"
            // from "failed".
            if (result == 1)
            {
                Log.Info(LogTag, "Audio receiving started!");
                return 1;
            }
            else
            {
                Log.Info(LogTag, "Not started! start_audiodata_receiving returned : " + result.ToString());
                return 0;
            }
        }
        /// <summary>
        /// Audio receiving stoppes when stop_audiodata_receiving is called. Returns 1 if successful.
        /// </summary>
        /// <returns>Returns 1 upon stopping receving successfully.</returns>
        public int StopAudiodataReceiving()
        {
            Log.Info(LogTag, "Running stop_audiodata_receiving!");
            // As with start, any native result other than 1 is reported as 0.
            int result = stop_audiodata_receiving();
            if (result == 1)
            {
                Log.Info(LogTag, "Audio receiving Stopped successfully!");
                return 1;
            }
            else
            {
                Log.Info(LogTag, "Receiving not stopped! stop_audiodata_receiving returned : " + result.ToString());
                return 0;
            }
        }
        /// <summary>
        /// Anytime the status of audio receiving can be checked by calling audiosync_rx_is_running() and  audiosync_rx_is_running() returns 1 if success.
        /// </summary>
        /// <returns>Returns 1 upon success.</returns>
        public int AudiosyncRXisRunning()
        {
            // Logged before the native query, so this line appears whether or not reception is
            // actually running.
            Log.Info(LogTag, "Audio RX Running!");
            // 1 maps to AUDIO_RX_RUNNING; every other value is reported as AUDIO_RX_STOPPED (0).
            int result = audiosync_rx_is_running();
            if (result == 1)
            {
                Log.Info(LogTag, "Audio Receiving!");
                return 1;
            }
            else
            {
                Log.Info(LogTag, "Audio RX not running!");
                return 0;
            }
        }
    }
    internal static class Interop_LIB
    { 
        internal static class Audiosync
        {
            private const string Library_audiosync = "libaudiosync-api.so.0.0.1";
            /// <summary>
            /// Cdecl must match the native callback signature, or the stack is unbalanced when the
            /// library calls back.
            /// </summary>
            [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            internal delegate void audiosync_rx_recv_callback(
                    global::System.IntPtr message,
                    global::System.Int32 length,
                    ulong val);
            [global::System.Runtime.InteropServices.DllImport(Library_audiosync, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern void set_audio_receivingcb(audiosync_rx_recv_callback cb);
            [global::System.Runtime.InteropServices.DllImport(Library_audiosync, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern int start_audiodata_receiving(int packet_type);
            [global::System.Runtime.InteropServices.DllImport(Library_audiosync, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern int stop_audiodata_receiving();
            [global::System.Runtime.InteropServices.DllImport(Library_audiosync, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern int audiosync_rx_is_running();
        }
    }
}
