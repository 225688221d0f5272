using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    internal static class SC_CSAPI
    {
        internal const string TAG = "SC_CSAPI";
    }

    /// <summary>The native client connection that ConnectAsync makes; zero (invalid) when not connected.</summary>
    internal sealed class SmartThingsClientHandle
    {
        internal static SmartThingsClientHandle Instance { get; } = new SmartThingsClientHandle();

        internal IntPtr Handle { get; set; }

        internal bool IsInvalid => Handle == IntPtr.Zero;
    }

    /// <summary>The connection that the device, group and scene cache calls go through: the client's.</summary>
    internal sealed class GarvoTixClientHandle
    {
        internal static GarvoTixClientHandle Instance { get; } = new GarvoTixClientHandle();

        internal IntPtr Handle => SmartThingsClientHandle.Instance.Handle;
    }
}
