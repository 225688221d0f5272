using System;
using System.IO;

namespace SmartView
{
    /// <summary>A callback of an asynchronous send: the output and the user data it was queued with.</summary>
    internal delegate void ProxyCallback(string output, Object userData);

    /// <summary>One send queued on a channel's web socket (SendMessageAsync): what to send, and whom to tell.</summary>
    internal class RequestAsyncData
    {
        public string RequestType { get; set; }

        public MemoryStream Request { get; set; }

        public ProxyCallback Callback { get; set; }

        public Object UserData { get; set; }
    }
}
