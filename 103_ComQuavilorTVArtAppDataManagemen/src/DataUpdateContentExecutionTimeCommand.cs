/*
 * Stamps one content with the current time. Execute formats TimeUtil.CurrentTime and asks
 * DBControl to store it for the content ID given at construction. Any exception is logged and not
 * rethrown.
 */
using Tizen.TV.Application.Utility;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataUpdateContentExecutionTimeCommand : CommandBase
    {
        private string contentID;

        public DataUpdateContentExecutionTimeCommand(string contentID)
        {
            this.contentID = contentID;
        }

        public override void Execute()
        {
            ArtLog.E?.Invoke($"DataUpdateAmbientContentCommand Execute");
            
            try
            {
                // The fixed-width yyyyMMddHHmmss form with a 24-hour hour means later times also
                // sort later when compared as plain strings.
                string timeStr = TimeUtil.CurrentTime.ToString("yyyyMMddHHmmss");
                DBControl.Instance.UpdateContentExecutionTime(contentID, timeStr);
            }
            catch (System.Exception e)
            {
                ArtLog.E?.Invoke(e.ToString());
            }
        }

        public override string ToString()
        {
            return $"DataUpdateAmbientContentCommand, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
