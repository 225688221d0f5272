/*
 * Stub-side handler shape: maps a request Bundle to a reply Bundle.
 */
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    public delegate Bundle FunctionDelegate(Bundle bundle);
}
