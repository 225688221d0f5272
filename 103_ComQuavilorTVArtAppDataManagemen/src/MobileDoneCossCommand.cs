/*
 * Command that, when executed, asks IoTServerControl to remove the Coss entry held under the ID
 * given at construction; ToString reports only the current thread.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileDoneCossCommand : CommandBase
    {
        private readonly string ID;
        internal MobileDoneCossCommand(string id)
        {
            ID = id;
        }

        override public void Execute()
        {
            ArtLog.I("Execute - ID : " + ID);
            IoTServerControl.Instance.RemoveCoss(ID);
        }

        override public string ToString()
        {
            return "thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
