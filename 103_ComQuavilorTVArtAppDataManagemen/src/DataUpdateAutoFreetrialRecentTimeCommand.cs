/*
 * Carries a message type and a UTC value from construction to Execute. Execute logs both values
 * and passes them to DBControl's UpdateAutoFreetrialRecentTime.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataUpdateAutoFreetrialRecentTimeCommand : CommandBase
    {
        private MessageType MessageType;
        /// <summary>
        /// Stored exactly as given. The command does no conversion or check on the value.
        /// </summary>
        private int CurrentUTC;

        public DataUpdateAutoFreetrialRecentTimeCommand(MessageType messageType, int currentUTC)
        {
            this.MessageType = messageType;
            this.CurrentUTC = currentUTC;
        }

        public override void Execute()
        {
            // Unlike the other calls, this one invokes ArtLog.I directly rather than through
            // ?.Invoke.
            ArtLog.I($"Update Auto Freetrial Recent time. MessageType : {MessageType }, Current UTC : { CurrentUTC}");
            DBControl.Instance.UpdateAutoFreetrialRecentTime(MessageType, CurrentUTC);
        }

        public override string ToString()
        {
            return $"DataSetFavoriteContentCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
