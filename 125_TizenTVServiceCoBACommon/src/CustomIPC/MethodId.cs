/*
 * Tags IPC parcels: Proxy sends 2 to 6, reads 0 as reply, 1 as callback.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    internal enum MethodId
    {
        Result = 0,
        Callback = 1,

        RegisterListener = 2,
        UnregisterListener = 3,
        SendSync = 4,
        SendAsync = 5,
        SendAsyncByThread = 6,
    }
}
