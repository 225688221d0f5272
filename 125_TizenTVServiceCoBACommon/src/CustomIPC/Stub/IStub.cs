/*
 * Stub-side contract: Listen takes a System.Type; GetServices returns ServiceBase instances.
 */
using Tizen.Applications;
using System.Collections.Generic;


namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    internal interface IStub
    {
        void Listen(global::System.Type type);
        IEnumerable<ServiceBase> GetServices();
    }
}
