/*
 * Asks the server for contents related to one content ID. It blocks on the async request with Wait
 * and puts the returned ID list in State.
 */
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerGetRelatedContentsCommand : CommandBase
    {
        private readonly string contentID;

        public ServerGetRelatedContentsCommand(string contentID)
        {
            this.contentID = contentID;
        }

        public override void Execute()
        {
            ArtLog.I?.Invoke("+");

            try
            {
                Task.Run(async () => {
                    ServerGetRelatedContents subscriptionListData = new ServerGetRelatedContents(contentID);

                    bool result = await subscriptionListData.RequestSyncServerDataAsync(false);
                    ArtLog.I?.Invoke($"[{contentID}] ret({result})");

                    // State is assigned whatever list the request object holds, whether the result
                    // was true or false. On an exception State keeps its earlier value.
                    this.State = subscriptionListData.RelatedContentIDList;
                }).Wait();
            }
            catch (System.Exception e)
            {
                ArtLog.E?.Invoke(e.ToString());
            }

            ArtLog.I?.Invoke("-");
        }

        public override string ToString()
        {
            return "ServerGetRelatedContentsCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }

    }
}
