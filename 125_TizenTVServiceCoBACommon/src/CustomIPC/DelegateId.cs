/*
 * Identifier carried with IPC callbacks; only one kind, Listener, is defined.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    internal enum DelegateId
    {
        Listener = 1,
    }
}
