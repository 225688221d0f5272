using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.RscMgr
{
    /// <summary>
    /// The category of a resource; the native resource manager hands the values.
    /// </summary>
    public enum RmRscCategory
    {
    }

    /// <summary>
    /// The id of a device; passed to the native side as its raw number.
    /// </summary>
    public enum RmDevice
    {
    }

    /// <summary>
    /// The state of a resource (available or not); the native side hands the values.
    /// </summary>
    public enum RmResourceState
    {
    }

    /// <summary>
    /// The maximum resolution of a resource; the native side hands the values.
    /// </summary>
    public enum RmResolution
    {
    }

    /// <summary>
    /// The maximum sampling format of a resource; the native side hands the values.
    /// </summary>
    public enum RmSamplingFormat
    {
    }

    /// <summary>
    /// Called by the native resource manager when a resource conflict occurs.
    /// </summary>
    /// <param name="rm_conflict_resource_h">Resource conflict handle</param>
    /// <param name="userData">User data</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ConflictEventCb(IntPtr rm_conflict_resource_h, IntPtr userData);

    /// <summary>
    /// Contains the event data for the ConflictCb event.
    /// </summary>
    public class RscManConflictEventArgs : EventArgs
    {
        /// <summary>
        /// The resource conflict handle, for the ConflictGet... calls of RscManager.
        /// </summary>
        public IntPtr rm_conflict_resource_h
        {
            get;
            internal set;
        }

        public IntPtr UserData
        {
            get;
            internal set;
        }
    }
}
