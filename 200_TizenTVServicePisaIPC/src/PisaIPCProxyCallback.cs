namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>
    /// Define Pisa IPC Proxy callback types
    /// </summary>
    public enum PisaIPCProxyCallbackTypes
    {
        /// <summary>
        /// PisaIpcProxyCallbackOnOpen
        /// </summary>
        PisaIpcProxyCallbackOnOpen = 0,
        /// <summary>
        /// PisaIpcProxyCallbackOnClose
        /// </summary>
        PisaIpcProxyCallbackOnClose,
        /// <summary>
        /// PisaIpcProxyCallbackOnError
        /// </summary>
        PisaIpcProxyCallbackOnError,
        /// <summary>
        /// PisaIpcProxyCallbackOnMessage
        /// </summary>
        PisaIpcProxyCallbackOnMessage,   
        /// <summary>
        /// PisaIpcProxyCallbackMax
        /// </summary>
        PisaIpcProxyCallbackMax,
        // The names the Seal library's PISA client (060 PISAClient) registers its callbacks by.
        Opened = PisaIpcProxyCallbackOnOpen,
        Closed = PisaIpcProxyCallbackOnClose,
        Error = PisaIpcProxyCallbackOnError,
        Message = PisaIpcProxyCallbackOnMessage
    }
    /// <summary>
    /// Internal counterpart of the public callbacks, visible only inside this assembly. Unlike
    /// PisaIPCProxyCallback, its first argument is named function rather than response, so a change
    /// to either signature does not carry over to the other. The data object is passed through as
    /// an untyped object.
    /// </summary>
    internal delegate void PisaIPCProxyInternalCallback(string function, object data);

    /// <summary>
    /// Define callback function of PisaIpcProxy
    /// </summary>
    /// <param name="response">response from server</param>
    /// <param name="data">User data</param>
    public delegate void PisaIPCProxyCallback(string response, object data);
    /// <summary>
    /// Define callback function of PisaIpcProxy
    /// </summary>
    /// <param name="bundle">PisaBundler</param>
    /// <param name="data">User data</param>
    public delegate void PisaIPCProxyBundleCallback(PisaIPCBundle bundle, object data);

}
