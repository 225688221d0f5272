/*
 * Declares the native call that puts the device into DPMS, passing the wake-up source as a 32-bit
 * integer.
 */
using System.Runtime.InteropServices;
internal static partial class Interop
{
    internal static partial class DPMSAPIs
    {
        [DllImport(Libraries.EP_POWER_MANAGER_INTERFACE_API_SO, EntryPoint = "ep_goto_dpms")]
        internal static extern int ep_goto_dpms(
            [MarshalAs(UnmanagedType.I4)]
            int nWakeupSource);
    }
}
