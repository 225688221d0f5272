/*
 * Fetches the subscription list from the server on a pool thread and blocks Execute until the
 * request ends. On success it hands the fetched data, with the language-changed flag it was built
 * with, to a data-completion command; a failed request is only logged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class ServerSyncSubscriptionListCommand : CommandBase
    {
        /// <summary>
        /// Not used by the fetch itself; it is only forwarded unchanged to the completion command.
        /// </summary>
        private readonly bool isLanguageChanged;

        internal ServerSyncSubscriptionListCommand(bool languageChanged)
        {
            this.isLanguageChanged = languageChanged;
        }

        public override void Execute()
        {
            ArtLog.E("ServerSyncSubscriptionListCommand Execute+");
            try
            {
                Task.Run(async () =>
                {
                    ArtLog.E("++");
                    ServerGetSubscriptionList subscriptionListData = new ServerGetSubscriptionList();
                    // Exceptions thrown by the request escape the lambda and reach the catch below
                    // through Wait().
                    var ret = await subscriptionListData.RequestSyncServerDataAsync();
                    ArtLog.I(string.Format("ret : {0}", ret));

                    if (ret)
                    {
                        // SUCCESS CASE
                        DataManager.Instance.RequestCommand(new DataCompleteSyncSubscriptionListCommand(subscriptionListData, isLanguageChanged));
                    }
                    ArtLog.E("--");
                }).Wait();
            }
            catch (Exception exception)
            {
                ArtLog.E(exception.ToString());
            }
            ArtLog.E("ServerSyncSubscriptionListCommand Execute-");
        }

        public override string ToString()
        {
            return "ServerSyncSubscriptionListCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
