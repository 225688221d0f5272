using System.IO;

namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>
    /// One queued asynchronous request: its type and JSON body, and the callback that gets the reply
    /// with the caller's data.
    /// </summary>
    internal class RequestAsyncData
    {
        internal RequestAsyncData(string requestType, MemoryStream request, PisaIPCProxyCallback callback, object userData)
        {
            RequestType = requestType;
            Request = request;
            Callback = callback;
            UserData = userData;
        }

        internal string RequestType { get; }

        internal MemoryStream Request { get; }

        internal PisaIPCProxyCallback Callback { get; }

        internal object UserData { get; }
    }
}
