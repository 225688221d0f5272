/*
 * Contract Proxy implements: connect, manage IPC listeners, and send a Bundle to a named function,
 * with or without a reply.
 */
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    internal interface IProxy
    {
        void Connect();
        void RegisterListener(IPCListener listener);
        void UnregisterListener(IPCListener listener);
        Bundle SendSync(string functionID, Bundle param);
        void SendAsync(string functionID, Bundle param);
    }
}
