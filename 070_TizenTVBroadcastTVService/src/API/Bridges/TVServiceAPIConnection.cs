using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// The client's one connection to the TV service, through the native TV service library:
    /// method calls carry a request message and return a reply message; signals come back through
    /// the registered callback.
    /// </summary>
    internal class TVServiceAPIConnection
    {
        private const string Library = "libtvs-api.so";

        [DllImport(Library, EntryPoint = "TCIPCConnection_WaitForInterface")]
        private static extern int NativeWaitForInterface(string interfaceName);

        [DllImport(Library, EntryPoint = "TCIPCConnection_Call")]
        private static extern int NativeCall(string interfaceName, string methodName, int functionCode, byte[] request, int requestLength, out IntPtr reply, out int replyLength);

        [DllImport(Library, EntryPoint = "TCIPCConnection_FreeReply")]
        private static extern void NativeFreeReply(IntPtr reply);

        [DllImport(Library, EntryPoint = "TCIPCConnection_AddMatchRule")]
        private static extern int NativeAddMatchRule(int messageType, int signalId, int profileId, int subId);

        [DllImport(Library, EntryPoint = "TCIPCConnection_SetCallback")]
        private static extern int NativeSetCallback(int messageType, IPCCallbackFunction callback);

        [DllImport(Library, EntryPoint = "TCIPCConnection_UnsetCallback")]
        private static extern int NativeUnsetCallback(int messageType, IPCCallbackFunction callback);

        private readonly object callLock = new object();
        private readonly HashSet<string> readyInterfaces = new HashSet<string>();

        /// <summary>
        /// Blocks until the service has created the interface; an interface is waited for once.
        /// </summary>
        internal void WaitForCreateInterface(string interfaceName)
        {
            lock (readyInterfaces)
            {
                if (readyInterfaces.Contains(interfaceName))
                {
                    return;
                }
                int ret = NativeWaitForInterface(interfaceName);
                if (ret != 0)
                {
                    Logger.Error("interface " + interfaceName + " not created: " + ret);
                    return;
                }
                readyInterfaces.Add(interfaceName);
            }
        }

        /// <summary>
        /// Sends one method call and returns its reply; false when the native call fails.
        /// </summary>
        internal bool Call(string interfaceName, string methodName, int functionCode, byte[] request, out byte[] reply)
        {
            reply = new byte[0];
            lock (callLock)
            {
                IntPtr replyData;
                int replyLength;
                int ret = NativeCall(interfaceName, methodName, functionCode, request, request.Length, out replyData, out replyLength);
                if (replyData != IntPtr.Zero)
                {
                    if (replyLength > 0)
                    {
                        reply = new byte[replyLength];
                        Marshal.Copy(replyData, reply, 0, replyLength);
                    }
                    NativeFreeReply(replyData);
                }
                if (ret != 0)
                {
                    Logger.Error(interfaceName + "." + methodName + ": call failed " + ret);
                    return false;
                }
                return true;
            }
        }

        internal void SetCallbackFunction(EIPCMessageType messageType, IPCCallbackFunction callback)
        {
            NativeSetCallback((int)messageType, callback);
        }

        internal void UnsetCallbackFunction(EIPCMessageType messageType, IPCCallbackFunction callback)
        {
            NativeUnsetCallback((int)messageType, callback);
        }

        /// <summary>
        /// Asks for the messages of a kind and id that concern the handle's profile and sub id.
        /// </summary>
        internal bool AddMatchRule(EIPCMessageType messageType, int id, TVSHandle handle)
        {
            return NativeAddMatchRule((int)messageType, id, (int)handle.profileId, handle.subId) == 0;
        }
    }
}
