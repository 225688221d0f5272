using System;

namespace SmartView
{
    /// <summary>What the web socket of a channel reports to it (one callback each).</summary>
    internal enum ProxyCallbackTypes
    {
        ProxyCallbackOnOpen,
        ProxyCallbackOnClose,
        ProxyCallbackOnMessage,
        ProxyCallbackOnError,
    }

    /// <summary>A channel's callback for one thing its web socket reports: the text and the data it was registered with.</summary>
    internal delegate void ProxyInternalCallback(string str, Object data);
}
