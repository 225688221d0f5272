/*
 * A command wrapper that forwards an error code, request ID and raw request data, all fixed at
 * construction, unchanged to IoTServerControl.SendError when executed.
 */
using System.Threading;
using Tizen.TV.UIFW;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSendErrorCommand : CommandBase
    {
        private readonly string data;
        private readonly MobileDefine.MobileErrorCode errorCode;
        private readonly string ID;

        internal MobileSendErrorCommand(MobileDefine.MobileErrorCode errorCode, string id, string data)
        {
            this.errorCode = errorCode;
            this.ID = id;
            this.data = data;
        }

        public override void Execute()
        {
            // Execute does no checking or logging of its own.
            IoTServerControl.Instance.SendError(errorCode, ID, data);
        }

        public override string ToString()
        {
            return "MobileSendErrorCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
