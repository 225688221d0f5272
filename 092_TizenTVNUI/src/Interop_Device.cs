using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    internal static partial class Interop
    {
        /// <summary>
        /// Device class
        /// </summary>
        internal static class Device
        {
            /// <summary>
            /// The returned integer is a native device type code; the name uses default string
            /// marshalling.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_InputDeviceGetType", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int GetType(string deviceName);
        }
    }
}
