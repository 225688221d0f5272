/*
 * Binds the same native websocket-client entry points to two shared libraries and picks between
 * them by whether the newer library file exists on the device. IsWebSocketNew is the check.
 * WebSocketsNew and WebSocketsOld declare identical functions, so a caller tests first and then
 * goes through one class only. Each native function is resolved when it is first called, so a
 * library that is never called is never loaded.
 */
using System;
using System.Runtime.InteropServices;

internal static class Interop
{
    internal static class Libraries
    {
        public const string SealClientNew = "/usr/lib/libseal-client-fwk.so";
        public const string SealClientOld = "/usr/lib/libseal-app-fwk.so";
    }

    /// <summary>
    /// True only when the newer library file is present. The older file is not checked, so false
    /// does not prove that the older library exists.
    /// </summary>
    internal static bool IsWebSocketNew()
    {
        return System.IO.File.Exists(Libraries.SealClientNew);
    }

    /// <summary>
    /// Native code calls back through this with one string, and Cdecl matches the imports. If the
    /// native side keeps the pointer after StartConnect returns, the delegate instance must stay
    /// referenced, or the garbage collector may free it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void WebCommandCallback(string strResult);

    internal static class WebSocketsNew
    {
        [DllImport(Libraries.SealClientNew, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool LoadWebsocketSO();

        [DllImport(Libraries.SealClientNew, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool GetWebsocketConnectStatus();

        [DllImport(Libraries.SealClientNew, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool StartConnect(String strAppId,
                                                WebCommandCallback InitCallback, WebCommandCallback MessageCallback,
                                                WebCommandCallback ErrorCallback, WebCommandCallback CloseCallback);

        [DllImport(Libraries.SealClientNew, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool SendMessage(String strMessage);

        [DllImport(Libraries.SealClientNew, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool CloseClient();
    }

    internal static class WebSocketsOld
    {
        [DllImport(Libraries.SealClientOld, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool LoadWebsocketSO();

        [DllImport(Libraries.SealClientOld, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool GetWebsocketConnectStatus();

        [DllImport(Libraries.SealClientOld, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool StartConnect(String strAppId,
                                                WebCommandCallback InitCallback, WebCommandCallback MessageCallback,
                                                WebCommandCallback ErrorCallback, WebCommandCallback CloseCallback);

        [DllImport(Libraries.SealClientOld, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool SendMessage(String strMessage);

        [DllImport(Libraries.SealClientOld, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool CloseClient();
    }
}
