using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Broadcast.TVService.Core
{
    /// <summary>
    /// The kinds of message on the connection to the TV service; the value goes to the native
    /// connection.
    /// </summary>
    internal enum EIPCMessageType
    {
        IPC_MESSAGE_METHOD_CALL = 1,
        IPC_MESSAGE_METHOD_RETURN = 2,
        IPC_MESSAGE_ERROR = 3,
        IPC_MESSAGE_SIGNAL = 4,
    }

    /// <summary>
    /// Called by the native connection for each message of a registered kind: the signal, the
    /// profile and sub id it concerns, and its data.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void IPCCallbackFunction(int signalId, int profileId, int subId, IntPtr data, int length);
}
