/*
 * Fetches tag detail data from the server for a member type and an art store support flag,
 * blocking the calling thread until the fetch ends. On success it hands the raw data to a new
 * DataUpdateRawDataAndBasicInfoCommand through DataManager.RequestCommand. A failed request or an
 * exception is only logged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerSyncTagDetailCommand : CommandBase
    {
        private string memberType;
        private bool isSupportArtStore;

        internal ServerSyncTagDetailCommand(string memberType, bool isSupportArtStore)
        {
            this.memberType = memberType;
            this.isSupportArtStore = isSupportArtStore;
        }

        public override void Execute()
        {
            ArtLog.E("+");
            try
            {
                // Task.Run with Wait runs the async request on the thread pool and blocks Execute
                // until it completes. An exception inside arrives wrapped in an AggregateException
                // and is caught below.
                Task.Run(async () =>
                {
                    ArtLog.E("++");

                    ServerGetTagDetail tagData = new ServerGetTagDetail(this.memberType, this.isSupportArtStore);
                    bool ret = await tagData.RequestSyncServerDataAsync(false);

                    if (ret == true)
                    {
                        DataManager.Instance.RequestCommand(new DataUpdateRawDataAndBasicInfoCommand(RawDataType.TagDetail, tagData.RawData, null, null));
                    }
                    ArtLog.E("--");
                }).Wait();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            ArtLog.E("Execute-");
        }

        public override string ToString()
        {
            return "thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
