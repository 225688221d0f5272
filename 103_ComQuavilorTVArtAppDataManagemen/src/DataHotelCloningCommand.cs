using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataHotelCloningCommand : CommandBase
    {
        private string caller = string.Empty;
        private string request = string.Empty;
        private string path = string.Empty;

        /// <summary>
        /// The arguments are stored but Execute does not read them; it always runs the same
        /// initialization.
        /// </summary>
        public DataHotelCloningCommand(string caller, string request, string path)
        {
            this.caller = caller;
            this.request = request;
            this.path = path;
        }

        /// <summary>
        /// Runs the hotel clone initialization with no parameters.
        /// </summary>
        public override void Execute()
        {
            ArtLog.E("+");
            HotelCloneControl.Instance.Initialize();
            ArtLog.E("-");
        }

        public override string ToString()
        {
            return string.Format("ArtDataHotelCloningCommand, thread ID : {0}", Thread.CurrentThread.ManagedThreadId);
        }
    }
}
