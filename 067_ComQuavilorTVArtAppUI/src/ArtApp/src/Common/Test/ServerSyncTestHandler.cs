/*
 * Routes a server sync test by the "api" extra. The value start queues a NEXT_PARSE server sync
 * request on the data queue. Every other value hands the whole app control to TestServerCommand on
 * the server queue.
 */
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.UI;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace ArtApp.src.Common.Test
{
    class ServerSyncTestHandler : TestHandlerBase
    {
        public override void Invoke(ReceivedAppControl arg)
        {
            TestServerSync(arg);
        }

        public static void TestServerSync(ReceivedAppControl arg)
        {
            string api = string.Empty;
            arg.ExtraData?.TryGet("api", out api);

            ArtLog.E("api(" + api + ")");

            if(api == "start")
            {
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataRequestServerSyncCommand(ServerSyncType.NEXT_PARSE, null, null));
            }
            else
            {
                // This branch also takes a missing or empty api extra, and TestServerCommand
                // receives the full arg rather than just the api value.
                CommandTask.QuickRequestCommand(DataAPI.ServerCommand, new TestServerCommand(arg));
            }
        }
    }
}
