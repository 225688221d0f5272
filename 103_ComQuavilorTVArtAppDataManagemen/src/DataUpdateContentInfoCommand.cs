/*
 * Writes a content's app ID and network flag to the database, keyed by its content ID, and keeps
 * the DBControl result in State.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataUpdateContentInfoCommand : CommandBase
    {
        Content content;

        public DataUpdateContentInfoCommand(Content content)
        {
            this.content = content;
        }

        public override void Execute()
        {
            ArtLog.E?.Invoke($"DataUpdateContentInfoCommand Execute");
            // Reset before the call so that an exception, which is only logged, leaves State
            // false.
            this.State = false;
            try
            {
                // A null content throws here and ends in the catch, leaving State false.
                bool result = DBControl.Instance.UpdateAmbientContent(content.ContentID, content.AppID, content.UseNetwork);
                this.State = result;
            }
            catch (System.Exception e)
            {
                ArtLog.E?.Invoke(e.ToString());
            }
        }

        public override string ToString()
        {
            return $"DataUpdateContentInfoCommand, thread ID : {Thread.CurrentThread.ManagedThreadId}";
        }
    }
}
