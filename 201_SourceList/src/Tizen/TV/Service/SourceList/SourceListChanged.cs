using System;
using System.Runtime.InteropServices;

///<summary>
/// Provides how to use the Tizen TV Service source list APIs.
///</summary>
namespace Tizen.TV.Service.SourceList
{
    /// <summary>
    /// The kind of change the source list service reports to a SourceListChanged callback.
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public enum SourceChangedEventType
    {
        /// <summary>No change is carried.</summary>
        None = 0,
        /// <summary>The source list data changed; read it again with GetSourceList.</summary>
        DataChanged = 1,
        /// <summary>An unexpected event.</summary>
        INVALID = 2,
    }

    /// <summary>
    /// The callback called by the source list service when the sources change. It is registered with
    /// SourceList.NotifySourceListChanged and handed to native code as a function pointer.
    /// </summary>
    /// <param name="eventType">The kind of change</param>
    /// <param name="userData">The user data given at registration</param>
    /// <since_tizen> 8 </since_tizen>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SourceListChanged(SourceChangedEventType eventType, IntPtr userData);
}
