/*
 * Saves mediator info from a server response: the raw response is stored first, then its version
 * under the "MediatorInfo" basic-info key. An exception from either write is logged and swallowed,
 * so a throwing raw write also skips the version write.
 */
using System;
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncMediatorInfoCommand : CommandBase
    {
        private readonly ServerGetMediatorInfo mediatorInfo;

        internal DataCompleteSyncMediatorInfoCommand(ServerGetMediatorInfo mediatorInfo)
        {
            this.mediatorInfo = mediatorInfo;
        }

        public override void Execute()
        {
            ArtLog.E("+");
            try
            {
                DBControl.Instance.SetRawData(RawDataType.MediatorInfo, mediatorInfo.Response, null);
                DBControl.Instance.SetBasicInfoValue("MediatorInfo", mediatorInfo.Info.Version);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public override string ToString()
        {
            return "DataCompleteSyncMediatorInfoCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
