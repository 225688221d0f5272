/*
 * Sends the user's disclaimer agreement to the server when SSO login, DataUtil's check and
 * ServerManager readiness all allow it. The put runs on the thread pool while Execute blocks on
 * it. A successful put queues the FramePrivacyTerm basic-info update, and a sync for the changed
 * agreement is queued either way.
 */
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerPutTermsCommand : CommandBase
    {
        public ServerPutTermsCommand()
        {
        }

        public override void Execute()
        {
            if (SSOControl.Instance.IsSSOLoginStatus() == true)
            {
                if (DataUtil.IsNeedToPutTerms(out string disclaimerAgree, out string vconfFramePrivacyTerm))
                {
                    // An empty agreement value skips everything, including the sync request.
                    if (!string.IsNullOrEmpty(disclaimerAgree))
                    {
                        if (ServerManager.Instance.IsServicePrepared())
                        {
                            Task.Run(async () =>
                            {
                                ServerPutTerms putTermsCommand = new ServerPutTerms(disclaimerAgree);
                                if (await putTermsCommand.RequestSyncServerDataAsync())
                                {
                                    DataManager.Instance.RequestCommand(new DataUpdateBasicInfoCommand("FramePrivacyTerm", vconfFramePrivacyTerm));
                                };
                            }).Wait();

                            // This is queued once the put returns, whatever its result; with no
                            // catch here, an exception from Wait reaches the caller.
                            DataManager.Instance.RequestCommand(new DataRequestServerSyncCommand(ServerSyncType.ChangedFramePrivacyDisclaimerAgree));
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            return "ServerPutTermsCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
