/*
 * Refreshes the stored subscription list after a server sync. Nothing happens when the stored
 * "SubscribeListVersion" cannot be read or the server sent no update date. Otherwise the list and
 * raw data are rewritten when the stored version differs from the server's date, the language
 * changed, or no subscription list is stored. For example, matching versions with a non-empty
 * stored list and no language change leave the database unchanged.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncSubscriptionListCommand : CommandBase
    {
        private ServerGetSubscriptionList subscriptionData;
        private readonly bool isLanguageChanged;

        internal DataCompleteSyncSubscriptionListCommand(ServerGetSubscriptionList subscriptionData, bool languageChanged)
        {
            this.subscriptionData = subscriptionData;
            this.isLanguageChanged = languageChanged;
        }

        public override void Execute()
        {
            ArtLog.E($"DataCompleteSyncSubscriptionCommand Execute");
            var ret = DBControl.Instance.GetBasicInfoValue(out var dbVersion, "SubscribeListVersion");
            if (!ret || string.IsNullOrEmpty(subscriptionData.UpdateDate))
            {
                ArtLog.E($"ret : {ret}, updatedate : {subscriptionData.UpdateDate}");
                return;
            }
            ArtLog.E($"dbVersion: {dbVersion} , subscriptionData.UpdateDate: {subscriptionData.UpdateDate}, languageChanged : {isLanguageChanged}");
            DBControl.Instance.GetSubscribeList(out var rawSubscriptionList);
            if (dbVersion != subscriptionData.UpdateDate || isLanguageChanged || rawSubscriptionList == null || rawSubscriptionList.Count == 0)
            {
                DBControl.Instance.UpdateSubscription(subscriptionData);
                DBControl.Instance.SetRawData(RawDataType.Subscription, subscriptionData.RawData, null);
            }
        }

        public override string ToString()
        {
            return "DataCompleteSyncSubscriptionListCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
