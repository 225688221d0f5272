using System.Runtime.InteropServices;

internal static class Interop
{
    internal static class Libraries
    {
        /// <summary>
        /// Absolute path to the shared object, so the binding only resolves on devices that ship
        /// this file.
        /// </summary>
        public const string WebSockets = "/usr/lib/libseal-app-fwk.so";
    }

    /// <summary>
    /// The bool results marshal as 4-byte Win32 BOOL by default.
    /// </summary>
    internal static class WebSockets
    {
        /// <summary>
        /// Load web socket. 웹소켓서버의 Connect전 미리 로드를 한다.
        /// </summary>
        [DllImport(Libraries.WebSockets, EntryPoint = "LoadWebsocketSO", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool LoadWebsocketSO();

        /// <summary>
        /// Web socket's connect status. 웹소켓서버와의 Connect상태를 돌려준다.
        /// </summary>
        [DllImport(Libraries.WebSockets, EntryPoint = "GetWebsocketConnectStatus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool GetWebsocketConnectStatus();

        /// <summary>
        /// Start connect. 웹소켓서버와 connect시도를 한다.
        /// </summary>
        [DllImport(Libraries.WebSockets, EntryPoint = "StartConnect", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool StartConnect(string strAppId, WebCommandCallback InitCallback, WebCommandCallback MessageCallback, WebCommandCallback ErrorCallback, WebCommandCallback CloseCallback);

        /// <summary>
        /// Send message to web socket server .
        /// </summary>
        [DllImport(Libraries.WebSockets, EntryPoint = "SendMessage", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool SendMessage(string strMessage);

        /// <summary>
        /// Close Client. 웹소켓서버와의 Connect를 close한다.
        /// </summary>
        [DllImport(Libraries.WebSockets, EntryPoint = "CloseClient", CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool CloseClient();

        /// <summary>
        /// Native code calls these delegates across the boundary, so the declared Cdecl convention
        /// must match the library's. Callers must keep the delegate instances passed to
        /// StartConnect referenced while the connection can still report back, since the marshaler
        /// does not keep them alive.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void WebCommandCallback(string strResult);
    }
}
