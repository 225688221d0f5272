/*
 * A parameterless command whose ToString reports its name and the managed ID of the thread that
 * calls it.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataUpdateEdenPreviewCommand : CommandBase
    {
        public DataUpdateEdenPreviewCommand()
        {
        }

        public override void Execute()
        {
           
        }

        public override string ToString()
        {
            return "DataUpdateEdenPreviewCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
