using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The payload of a signal as native code hands it to a signal callback: a handle to the
    /// signal's native data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SignalData
    {
        public IntPtr Handle;
    }
}
