/*
 * Stores the device's subscription flag in the basic info table and then the matching raw server
 * data.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncDeviceSubsciptionStatusCommand : CommandBase
    {
        private ServerGetDeviceSubscriptionStatus status;

        internal DataCompleteSyncDeviceSubsciptionStatusCommand(ServerGetDeviceSubscriptionStatus status)
        {
            this.status = status;
        }

        public override void Execute()
        {
            ArtLog.E("isSubscribed: " + status.IsSubscribed);
            bool ret;
            ret = DBControl.Instance.SetBasicInfoValue(DBDefine.KeyName.BasicInfoTable.DeviceSubscriptionStatus.ToString(), this.status.IsSubscribed);
            // Raw data is saved only if the flag write succeeded; otherwise the failure is only
            // logged.
            if (ret)
            {
                DBControl.Instance.SetRawData(RawDataType.DeviceSubscriptionStatus, status.RawData, null);
            }
            else
            {
                ArtLog.E($"SetBasicInfoValue return false!");
            }
        }

        public override string ToString()
        {
            return "thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
