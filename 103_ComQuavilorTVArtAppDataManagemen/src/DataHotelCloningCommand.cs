using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataHotelCloningCommand : CommandBase
    {
        private string caller = string.Empty;
        private string request = string.Empty;
        private string path = string.Empty;

        public DataHotelCloningCommand(string caller, string request, string path)
        {
            this.caller = caller;
            this.request = request;
            this.path = path;
        }

        /// <summary>
        /// Runs the hotel clone initialization (the cloning app's message port), then the
        /// request that came with the app control (backup or restore into path).
        /// </summary>
        public override void Execute()
        {
            ArtLog.E("+");
            HotelCloneControl.Instance.Initialize();
            HotelCloneControl.Instance.HandleCloningRequest(caller, request, path);
            ArtLog.E("-");
        }

        public override string ToString()
        {
            return string.Format("ArtDataHotelCloningCommand, thread ID : {0}", Thread.CurrentThread.ManagedThreadId);
        }
    }
}
